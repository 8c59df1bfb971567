/*
 * Builds the data template for one pre-test question item on the CD testing page. It stacks a
 * heading and an optional intro, both rendered as HTML by converters from the page's resources,
 * then the item's Answers list drawn by the answer item template, then a peers' response line. The
 * peers' response line is shown only once the page's pre-test is submitted. The whole stack
 * follows IsPreTestSubmitAllowed on the page's view model, and the answers list is registered by
 * name in the stack's own name scope.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssuePage : ContentPage
    {
        /// <summary>
        /// Builds the template that shows a pre-test question, its intro, the given answers
        /// and the peers' response once the pre-test was submitted.
        /// </summary>
        private DataTemplate CreatePreTestQuestionTemplate()
        {
            // The factory runs for each realized item, so every item gets its own views and its
            // own name scope.
            return new DataTemplate(() =>
            {
                // Create views with bindings for displaying each property.
                Label preTestAnswerLabel = new Label();
                preTestAnswerLabel.Margin = new Thickness(0, 0, 0, 0);
                preTestAnswerLabel.FontFamily = "AvenirHeavy";
                preTestAnswerLabel.FontSize = 16;
                // The "." path hands the whole item to the converter, which builds the heading
                // text. If the resource is not an IValueConverter, the cast gives null and the
                // binding runs without a converter.
                preTestAnswerLabel.SetBinding(Label.TextProperty, new Binding(".", converter: this.Resources["TestQuestionFormattingConverter"] as IValueConverter));
                preTestAnswerLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
                preTestAnswerLabel.LineHeight = 1.2;

                // With Html text type, the converter's output is parsed as markup rather than
                // shown literally.
                preTestAnswerLabel.TextType = TextType.Html;

                Label preTestIntroLabel = new Label();
                preTestIntroLabel.Margin = new Thickness(0, 0, 0, 0);
                preTestIntroLabel.FontFamily = "Avenir";
                preTestIntroLabel.FontSize = 16;
                preTestIntroLabel.LineHeight = 1.2;
                // Visibility and text are both derived from the whole item by separate converters.
                // The text converter also receives "text" as its parameter.
                preTestIntroLabel.SetBinding(Label.IsVisibleProperty, new Binding(".", converter: this.Resources["TestQuestionIntroVisibilityConverter"] as IValueConverter));
                preTestIntroLabel.SetBinding(Label.TextProperty, new Binding(".", converter: this.Resources["TestQuestionIntroFormattingConverter"] as IValueConverter, converterParameter: "text"));
                preTestIntroLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
                preTestIntroLabel.TextType = TextType.Html;

                var indexStackLayout = new StackLayout()
                {
                    StyleId = "PretestAnswerView",
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // The path is relative to the item, so each entry in its Answers becomes one child
                // built by CreatePreTestAnswerItemTemplate.
                indexStackLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Answers"));
                BindableLayout.SetItemTemplate(indexStackLayout, CreatePreTestAnswerItemTemplate());

                #region CDTesting Page
                var testingLabel = new Label
                {
                    Margin = new Thickness(0, 0, 0, 5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment =
                        TextAlignment.Center,
                    FontFamily =
                        "AvenirMedium",
                    FontSize = 16
                };
                // The source is the page, so visibility tracks the page-level PreTest.Submitted
                // for every item alike.
                testingLabel.SetBinding(Label.IsVisibleProperty, new Binding(source: CDtestingPage,
                    path: "BindingContext.PreTest.Submitted"));
                // With no source given, this path resolves against the item's own PeersResponse.
                testingLabel.SetBinding(Label.TextProperty, new Binding(
                    path: "PeersResponse", converter: this.Resources["PeerResponseConverter"] as IValueConverter));
                testingLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#121212"), Color.FromHex("#FFFFFF"));
                #endregion

                var contentStackLayout = new StackLayout
                {
                    Margin = new Thickness(15, 20, 15, 0),
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // A fresh scope per instance lets each item register the same name without
                // clashing with other items.
                var nameScope = new NameScope();
                NameScope.SetNameScope(contentStackLayout, nameScope);
                ((INameScope)nameScope).RegisterName("PretestAnswerView", indexStackLayout);
                // This binding also reads from the page, so all items are enabled or disabled
                // together.
                contentStackLayout.SetBinding(VisualElement.IsEnabledProperty, new Binding(source: CDtestingPage,
                    path: "BindingContext.IsPreTestSubmitAllowed"));
                // Children are added in display order from top to bottom: heading, intro, answers,
                // then peers' response.
                contentStackLayout.Children.Add(preTestAnswerLabel);
                contentStackLayout.Children.Add(preTestIntroLabel);
                contentStackLayout.Children.Add(indexStackLayout);
                contentStackLayout.Children.Add(testingLabel);

                return contentStackLayout;
            });
        }
    }
}
