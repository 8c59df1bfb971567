/*
 * Builds, in code, the view for one answer choice of a test question: a horizontal row holding a
 * radio button and an HTML label, both bound to the answer item that the row receives as its
 * binding context. The row is handed out either wrapped in a DataTemplate or as a single built
 * view. Margins and answer text come from value converters, which FindConverter looks up by
 * resource key.
 */
using NorveLix.ViewModels.CDTesting;
using NorveLix.Views.MainContent.Profile;
using Xamarin.Forms;
using Syncfusion.XForms.Buttons;

namespace NorveLix.Views.MainContent.Profile {
    /// <summary>
    /// Page to post individual CE cd testing, feedback
    /// </summary>
    public partial class CDTestingIssueAndroid : ContentPage {

        /// <summary>
        /// Template for one answer choice: a radio button beside the formatted answer text.
        /// </summary>
        private DataTemplate CreateAnswerOptionTemplate() {
            // The factory delegate runs once for each item, so every answer gets its own row and
            // controls.
            return new DataTemplate(CreateAnswerOptionView);
        }

        private View CreateAnswerOptionView() {
            // InputTransparent also stops taps on the radio button and the label, so taps reach
            // the containing item instead; the check mark changes only through the IsSelected
            // binding.
            var layout = new StackLayout {
                InputTransparent = true,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 0, 0, 10)
            };

            // The Selected state keeps the row background transparent when the containing list
            // marks the item as selected.
            var commonStates = new VisualStateGroup { Name = "CommonStates" };
            commonStates.States.Add(new VisualState { Name = "Normal" });
            var selectedState = new VisualState { Name = "Selected" };
            selectedState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            commonStates.States.Add(selectedState);
            VisualStateManager.GetVisualStateGroups(layout).Add(commonStates);

            var radioButton = new SfRadioButton();
            // The path "." passes the whole answer item to the converter, and the parameter tells
            // it which control's margin to compute.
            radioButton.SetBinding(View.MarginProperty,
                new Binding(".", converter: FindConverter("EvaluationMarginThicknessConverter"), converterParameter: "radio-template1"));
            radioButton.SetValue(ToggleButton.FontSizeProperty, 10d);
            // TwoWay writes a check made on the button back to the item's IsSelected.
            radioButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelected", BindingMode.TwoWay));
            // The first colour is used in the light theme and the second in the dark theme.
            radioButton.SetAppThemeColor(ToggleButton.CheckedColorProperty, Color.FromHex("#086193"), Color.FromHex("#DBE8F3"));
            radioButton.SetAppThemeColor(ToggleButton.UncheckedColorProperty, Color.FromHex("#086193"), Color.FromHex("#DBE8F3"));
            layout.Children.Add(radioButton);

            var answerLabel = new Label {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.WordWrap,
                MinimumHeightRequest = 50,
                FontFamily = "AvenirMedium",
                FontSize = 14,
                TextType = TextType.Html
            };
            answerLabel.SetBinding(View.MarginProperty,
                new Binding(".", converter: FindConverter("EvaluationMarginThicknessConverter"), converterParameter: "label-template2"));
            // The label's TextType is Html, so the formatted string from the converter is rendered
            // as HTML rather than shown as plain text.
            answerLabel.SetBinding(Label.TextProperty,
                new Binding(".", converter: FindConverter("TestAnswerFormattingConverter")));
            answerLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
            layout.Children.Add(answerLabel);

            return layout;
        }

        /// <summary>
        /// Builds one pre-test answer row (the answer option row of <see cref="CreateAnswerOptionView"/>).
        /// </summary>
        private object LoadPretestAnswerTemplate()
        {
            return CreateAnswerOptionView();
        }

        private IValueConverter FindConverter(string key) {
            object value;
            // Page resources are searched first, so a page entry overrides an application entry
            // with the same key.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            var application = Xamarin.Forms.Application.Current;
            if (application != null && application.Resources != null && application.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            // When neither dictionary has the key, the binding is created with no converter.
            return null;
        }
    }
}
