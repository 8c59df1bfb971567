/*
 * Builds, in code, the item template for one multiple-choice answer row: a horizontal layout
 * holding a radio button and a wrapping label, both bound to the row's data item. Both margins
 * come from a converter found through FindResource, which prefers the page's own resources over
 * the application's.
 */
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using StackOrientation = Xamarin.Forms.StackOrientation;

namespace NorveLix.Views.Player
{
    public partial class AudioPlayerPage : ContentPage
    {
        /// <summary>
        /// Template of a single MCQ answer option: a radio button bound to IsSelected and the answer text.
        /// </summary>
        private DataTemplate CreateAnswerOptionTemplate()
        {
            return new DataTemplate(() =>
            {
                // With CascadeInputTransparent left at its default, the radio button and label
                // also ignore touches, so taps pass through to whatever hosts this template.
                var layout = new StackLayout
                {
                    Margin = new Thickness(0),
                    InputTransparent = true,
                    Orientation = StackOrientation.Horizontal
                };

                var commonStates = new VisualStateGroup { Name = "CommonStates" };
                commonStates.States.Add(new VisualState { Name = "Normal" });
                // The Selected state sets a transparent background, so a selected row gets no
                // highlight color and shows its selection only through the checked radio button.
                var selectedState = new VisualState { Name = "Selected" };
                selectedState.Setters.Add(new Setter
                {
                    Property = VisualElement.BackgroundColorProperty,
                    Value = Color.Transparent
                });
                commonStates.States.Add(selectedState);
                VisualStateManager.GetVisualStateGroups(layout).Add(commonStates);

                var radioButton = new SfRadioButton();
                // Path "." hands the whole item to the converter, and the parameter names which
                // element's margin it should produce.
                radioButton.SetBinding(View.MarginProperty,
                    new Binding(".", converter: (IValueConverter)FindResource("EvaluationMarginThicknessConverter"), converterParameter: "radio-template1"));
                // Checked and unchecked colors use the same light and dark pair, so the two states
                // differ by the mark, not by color.
                radioButton.SetAppThemeColor(ToggleButton.CheckedColorProperty, Color.FromHex("#086193"), Color.FromHex("#DBE8F3"));
                radioButton.SetValue(ToggleButton.FontSizeProperty, 10d);
                // TwoWay writes the checked state back to the item's IsSelected.
                radioButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelected", BindingMode.TwoWay));
                radioButton.SetAppThemeColor(ToggleButton.UncheckedColorProperty, Color.FromHex("#086193"), Color.FromHex("#DBE8F3"));
                layout.Children.Add(radioButton);

                var answerLabel = new Label
                {
                    FontFamily = "AvenirLTStd-Roman",
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                answerLabel.SetBinding(View.MarginProperty,
                    new Binding(".", converter: (IValueConverter)FindResource("EvaluationMarginThicknessConverter"), converterParameter: "label-template1"));
                answerLabel.SetBinding(Label.TextProperty, new Binding("AnswerText"));
                answerLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
                layout.Children.Add(answerLabel);

                return layout;
            });
        }

        private object FindResource(string key)
        {
            // Page resources are tried first, and a missing key falls back to the application
            // dictionary.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
