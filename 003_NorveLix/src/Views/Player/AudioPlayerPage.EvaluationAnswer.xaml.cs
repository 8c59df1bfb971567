/*
 * Builds, in code rather than XAML, the row template for one evaluation answer in a list: a
 * horizontal row with a radio button bound two-way to the item's IsSelected and a label bound to
 * its AnswerText. Both children take their margins from one converter resource, looked up each
 * time a row is created.
 */
using Xamarin.Forms;
using NorveLix.ViewModels;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using NorveLix.Models;
using System.Linq.Expressions;
using NorveLix.Utils;

namespace NorveLix.Views.Player
{
    public partial class AudioPlayerPage : ContentPage
    {
        /// <summary>
        /// Builds the item template for one evaluation answer: a radio button and the answer text.
        /// </summary>
        private DataTemplate CreateAnswerItemTemplate()
        {
            // The factory runs once per created row, so each row gets its own layout, visual
            // states and bindings.
            return new DataTemplate(() =>
            {
                // With InputTransparent set, the row and its children take no touches, so taps go
                // to the list that hosts it.
                var layout = new StackLayout
                {
                    Margin = new Thickness(0),
                    InputTransparent = true,
                    Orientation = StackOrientation.Horizontal
                };

                // The Selected state sets a transparent background, so a selected row shows no
                // highlight colour; the empty Normal state is where it returns when deselected.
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

                // The "as" cast gives null if the resource is not an IValueConverter.
                var marginConverter = FindResource("EvaluationMarginThicknessConverter") as IValueConverter;

                var radioButton = new SfRadioButton();
                // Binding to "." hands the whole item to the converter, with a parameter string
                // distinct from the label's.
                radioButton.SetBinding(View.MarginProperty, new Binding(".", converter: marginConverter, converterParameter: "radio-template0"));
                // Light theme uses the first colour and dark theme the second.
                radioButton.SetAppThemeColor(ToggleButton.CheckedColorProperty, Color.FromHex("#086193"), Color.FromHex("#DBE8F3"));
                radioButton.SetValue(ToggleButton.FontSizeProperty, 10d);
                // Two-way, so checking the button writes IsSelected back to the item.
                radioButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelected", BindingMode.TwoWay));
                radioButton.SetAppThemeColor(ToggleButton.UncheckedColorProperty, Color.FromHex("#086193"), Color.FromHex("#DBE8F3"));
                layout.Children.Add(radioButton);

                var answerLabel = new Label
                {
                    FontFamily = "AvenirMedium",
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                answerLabel.SetBinding(View.MarginProperty, new Binding(".", converter: marginConverter, converterParameter: "label-template0"));
                answerLabel.SetBinding(Label.TextProperty, new Binding("AnswerText"));
                answerLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
                layout.Children.Add(answerLabel);

                return layout;
            });
        }
    }
}
