/*
 * Builds the row template for evaluation answer options on the audio player page. Each row is a
 * horizontal stack with a radio button tied to the item's IsSelected and a label showing its
 * AnswerText. Margins come from a page converter, and colors follow the app theme.
 */
using NorveLix.Services;
using NorveLix.Utils;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Player
{
    public partial class AudioPlayerPage : ContentPage
    {
        private DataTemplate CreateAnswerOptionTemplate()
        {
            // The factory runs for each realized item, so every row gets its own controls and
            // visual state group.
            return new DataTemplate(() =>
            {
                // InputTransparent also covers the children, so taps pass through to the list and
                // the radio button's checked state follows IsSelected instead.
                var layout = new StackLayout
                {
                    Margin = new Thickness(0),
                    InputTransparent = true,
                    Orientation = StackOrientation.Horizontal
                };

                var commonStates = new VisualStateGroup { Name = "CommonStates" };
                commonStates.States.Add(new VisualState { Name = "Normal" });
                // A Selected state whose only setter is a transparent background keeps a selected
                // row from showing a highlight color.
                var selectedState = new VisualState { Name = "Selected" };
                selectedState.Setters.Add(new Setter
                {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = Color.Transparent
                });
                commonStates.States.Add(selectedState);
                VisualStateManager.GetVisualStateGroups(layout).Add(commonStates);

                var radioButton = new SfRadioButton();
                // Path "." passes the whole item to the converter, and the parameter names which
                // control the margin is for.
                radioButton.SetBinding(View.MarginProperty,
                    new Binding(".", converter: (IValueConverter)FindResource("EvaluationMarginThicknessConverter"), converterParameter: "radio-template1"));
                radioButton.SetOnAppTheme(ToggleButton.CheckedColorProperty, Color.FromHex("#086193"), Color.FromHex("#DBE8F3"));
                radioButton.FontSize = 10;
                // Two-way, so IsSelected and the checked state update each other.
                radioButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelected", BindingMode.TwoWay));
                radioButton.SetOnAppTheme(ToggleButton.UncheckedColorProperty, Color.FromHex("#086193"), Color.FromHex("#DBE8F3"));
                layout.Children.Add(radioButton);

                var answerLabel = new Label();
                answerLabel.SetBinding(View.MarginProperty,
                    new Binding(".", converter: (IValueConverter)FindResource("EvaluationMarginThicknessConverter"), converterParameter: "label-template1"));
                answerLabel.FontFamily = "AvenirLTStd-Roman";
                answerLabel.FontSize = 14;
                answerLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                answerLabel.LineBreakMode = LineBreakMode.WordWrap;
                answerLabel.SetBinding(Label.TextProperty, new Binding("AnswerText"));
                // First color is used in the light theme, second in dark.
                answerLabel.SetOnAppTheme(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
                answerLabel.VerticalOptions = LayoutOptions.StartAndExpand;
                layout.Children.Add(answerLabel);

                return layout;
            });
        }
	}
}
