/*
 * Builds the data template for each answer row: a horizontal row holding a radio button and a text
 * label, bound to an item that exposes IsSelected and AnswerText. Both children take their margins
 * from one converter looked up by key, and a parameter tells the converter which child it is
 * sizing.
 */
using NorveLix.Converters;
using NorveLix.ViewModels.CDTesting;
using NorveLix.Views.MainContent.Views;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssueAndroid : ContentPage
    {
        private DataTemplate CreateAnswerTemplate()
        {
            return new DataTemplate(() =>
            {
                // The converter is fetched each time a row is created, and both children share it.
                // Binding to "." hands the converter the whole item.
                var marginConverter = FindConverter("EvaluationMarginThicknessConverter");

                // InputTransparent cascades to the children by default, so taps go through the row
                // to the control that hosts the template.
                var layout = new StackLayout
                {
                    InputTransparent = true,
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0)
                };

                // The manager only applies the group if it is named "CommonStates". The "Selected"
                // state keeps the background transparent, so a selected row gets no highlight
                // colour.
                var commonStates = new VisualStateGroup { Name = "CommonStates" };
                commonStates.States.Add(new VisualState { Name = "Normal" });
                var selectedState = new VisualState { Name = "Selected" };
                selectedState.Setters.Add(new Setter
                {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = Color.Transparent
                });
                commonStates.States.Add(selectedState);
                VisualStateManager.GetVisualStateGroups(layout).Add(commonStates);

                var radioButton = new SfRadioButton();
                radioButton.SetBinding(View.MarginProperty, new Binding(".", converter: marginConverter, converterParameter: "radio-template1"));
                radioButton.SetValue(ToggleButton.FontSizeProperty, 10d);
                // TwoWay binding writes a check back to the item's IsSelected.
                radioButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelected", BindingMode.TwoWay));
                // The first colour is for the light theme and the second for the dark theme. The
                // checked and unchecked colours are the same.
                radioButton.SetOnAppTheme(ToggleButton.CheckedColorProperty, Color.FromHex("#086193"), Color.FromHex("#DBE8F3"));
                radioButton.SetOnAppTheme(ToggleButton.UncheckedColorProperty, Color.FromHex("#086193"), Color.FromHex("#DBE8F3"));
                layout.Children.Add(radioButton);

                var answerLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap,
                    FontFamily = "AvenirLTStd-Roman",
                    FontSize = 14
                };
                answerLabel.SetBinding(View.MarginProperty, new Binding(".", converter: marginConverter, converterParameter: "label-template1"));
                answerLabel.SetBinding(Label.TextProperty, new Binding("AnswerText"));
                answerLabel.SetOnAppTheme(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
                // The label renders AnswerText as HTML rather than as plain text.
                answerLabel.TextType = TextType.Html;
                answerLabel.VerticalOptions = LayoutOptions.StartAndExpand;
                layout.Children.Add(answerLabel);

                return layout;
            });
        }
    }
}
