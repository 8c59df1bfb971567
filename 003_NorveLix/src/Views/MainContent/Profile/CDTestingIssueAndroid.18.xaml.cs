/*
 * Builds one row of an answer-choice list in code: a horizontal layout holding a radio button and
 * a word-wrapped HTML label, both bound to the row's data item. LoadDataTemplate creates the views
 * and gets a margin converter from FindResource, which searches the parentValues elements'
 * resources before the application's. The radio's checked state and the label's text come from the
 * item's IsSelected and AnswerText properties.
 */
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssueAndroid : ContentPage
    {
        private sealed partial class acb
        {
            internal sealed partial class ace
            {
                internal object LoadDataTemplate()
                {
                    // InputTransparent cascades to the children by default, so taps don't reach
                    // the radio, and its checked state follows the IsSelected binding instead.
                    var layout = new StackLayout
                    {
                        InputTransparent = true,
                        Orientation = StackOrientation.Horizontal,
                        Margin = new Thickness(0d)
                    };

                    // The row's container applies these Normal and Selected states, and the
                    // Selected setter leaves the row's background transparent.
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

                    var radio = new SfRadioButton();
                    // Binding to "." passes the whole item to the converter, and the string
                    // parameter tells it which element's margin to return. The label below uses
                    // its own parameter.
                    radio.SetBinding(View.MarginProperty, new Binding(".", BindingMode.Default,
                        (IValueConverter)FindResource("EvaluationMarginThicknessConverter"), "radio-template1"));
                    radio.SetValue(ToggleButton.FontSizeProperty, 10d);
                    // TwoWay makes a change to the radio's checked state write back to IsSelected.
                    radio.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelected", BindingMode.TwoWay));
                    // The first colour is used in the light theme and the second in the dark
                    // theme.
                    radio.SetAppThemeColor(ToggleButton.CheckedColorProperty, Color.FromHex("#086193"), Color.FromHex("#DBE8F3"));
                    radio.SetAppThemeColor(ToggleButton.UncheckedColorProperty, Color.FromHex("#086193"), Color.FromHex("#DBE8F3"));
                    layout.Children.Add(radio);

                    var answerLabel = new Label();
                    answerLabel.SetBinding(View.MarginProperty, new Binding(".", BindingMode.Default,
                        (IValueConverter)FindResource("EvaluationMarginThicknessConverter"), "label-template1"));
                    answerLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                    answerLabel.LineBreakMode = LineBreakMode.WordWrap;
                    answerLabel.FontFamily = "AvenirLTStd-Roman";
                    answerLabel.FontSize = 14d;
                    answerLabel.SetBinding(Label.TextProperty, new Binding("AnswerText"));
                    answerLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#FFFFFF"));
                    // AnswerText is rendered as HTML, so markup in it formats the text.
                    answerLabel.TextType = TextType.Html;
                    answerLabel.VerticalOptions = LayoutOptions.StartAndExpand;
                    layout.Children.Add(answerLabel);

                    return layout;
                }

                private object FindResource(string key)
                {
                    // The first parentValues element whose Resources holds the key wins, so a key
                    // found there hides the application's copy.
                    if (parentValues != null)
                    {
                        foreach (var parent in parentValues)
                        {
                            if (parent is VisualElement element && element.Resources != null
                                && element.Resources.TryGetValue(key, out var value))
                            {
                                return value;
                            }
                        }
                    }

                    // Returns null when no source has the key or no current Application exists.
                    object appValue = null;
                    var appResources = Application.Current?.Resources;
                    if (appResources != null)
                    {
                        appResources.TryGetValue(key, out appValue);
                    }
                    return appValue;
                }
            }
        }
    }
}
