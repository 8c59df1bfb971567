/*
 * Builds the visual tree for one pre-test question in code: a vertical stack with the question
 * text, an optional introduction, a list of answer choices and a peer-response line. Bindings
 * without a source resolve against the question item itself. Bindings that set source to the page
 * and start with BindingContext reach the page's view model, such as the submit permission and the
 * submitted flag. Converters are looked up by key through GetTemplateConverter. Each answer row
 * comes from LoadPretestAnswerTemplate, and answer selection changes go to
 * PretestAnswerView_SelectionChanged.
 */
using NorveLix.Services;
using NorveLix.ViewModels;
using NorveLix.ViewModels.CDTesting;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssueAndroid : ContentPage
    {
        /// <summary>
        /// Each call creates a new, unshared layout tree, so every question gets its own controls
        /// and bindings.
        /// </summary>
        private object LoadPretestQuestionTemplate()
        {
            var questionLayout = new StackLayout
            {
                Margin = new Thickness(10, 0, 10, 5),
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var pretestAnswerView = new SfListView();
            // Giving each generated layout its own name scope lets FindByName on this layout
            // return its own answer list, without clashing with lists in other questions.
            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(questionLayout, nameScope);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("PretestAnswerView", pretestAnswerView);
            // StyleId is set to the registered name only when it is still unset, so an existing
            // value is kept.
            if (pretestAnswerView.StyleId == null)
            {
                pretestAnswerView.StyleId = "PretestAnswerView";
            }

            // Disabling the stack also disables every child, so no answer can be changed while the
            // page's view model disallows pre-test submission.
            questionLayout.SetBinding(VisualElement.IsEnabledProperty,
                new Binding("BindingContext.IsPreTestSubmitAllowed", source: this));

            // Question text
            var questionLabel = new Label
            {
                Margin = new Thickness(5, 0, 0, 10),
                FontFamily = "AvenirHeavy",
                FontSize = 16,
                TextType = TextType.Html
            };
            // The path "." passes the whole question item to the converter rather than a single
            // property.
            questionLabel.SetBinding(Label.TextProperty,
                new Binding(".", converter: GetTemplateConverter("TestQuestionFormattingConverter")));
            questionLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
            questionLayout.Children.Add(questionLabel);

            // Question introduction
            var introLabel = new Label
            {
                Margin = new Thickness(7, 0, 0, 5),
                FontFamily = "Avenir",
                FontSize = 16,
                LineHeight = 1.2,
                TextType = TextType.Html
            };
            // One converter serves both height and text. The parameter "height" or "text" tells it
            // which value to return for the same item.
            introLabel.SetBinding(VisualElement.HeightRequestProperty,
                new Binding(".", converter: GetTemplateConverter("TestQuestionIntroFormattingConverter"), converterParameter: "height"));
            introLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding(".", converter: GetTemplateConverter("TestQuestionIntroVisibilityConverter")));
            introLabel.SetBinding(Label.TextProperty,
                new Binding(".", converter: GetTemplateConverter("TestQuestionIntroFormattingConverter"), converterParameter: "text"));
            introLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
            questionLayout.Children.Add(introLabel);

            // Answer choices
            pretestAnswerView.Margin = new Thickness(0, 0, 0, 10);
            // The list's height is derived from the Answers collection, so the list is sized to
            // its answers inside the stack.
            pretestAnswerView.SetBinding(VisualElement.HeightRequestProperty,
                new Binding("Answers", converter: GetTemplateConverter("TestHeightConverter")));
            pretestAnswerView.SetBinding(SfListView.ItemsSourceProperty, new Binding("Answers"));
            pretestAnswerView.SelectionChanged += PretestAnswerView_SelectionChanged;
            pretestAnswerView.SetAppThemeColor(SfListView.SelectionBackgroundColorProperty, Color.FromHex("#FFFFFF"), Color.FromHex("#121212"));
            pretestAnswerView.SelectionMode = Syncfusion.ListView.XForms.SelectionMode.None;
            pretestAnswerView.VerticalOptions = LayoutOptions.FillAndExpand;
            // CreateNewTemplate builds a fresh answer template for each item instead of recycling
            // one.
            pretestAnswerView.ListViewCachingStrategy = Syncfusion.ListView.XForms.ListViewCachingStrategy.CreateNewTemplate;
            pretestAnswerView.ItemTemplate = new DataTemplate(LoadPretestAnswerTemplate);
            questionLayout.Children.Add(pretestAnswerView);

            // Peer responses, shown once the pre-test is submitted
            var peerResponseLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = "AvenirMedium",
                FontSize = 16
            };
            // Visibility follows the page-level PreTest.Submitted flag, while the text comes from
            // the item's own PeersResponse.
            peerResponseLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("BindingContext.PreTest.Submitted", source: this));
            peerResponseLabel.SetBinding(Label.TextProperty,
                new Binding("PeersResponse", converter: GetTemplateConverter("PeerResponseConverter")));
            peerResponseLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#121212"), Color.FromHex("#FFFFFF"));
            questionLayout.Children.Add(peerResponseLabel);

            return questionLayout;
        }

        /// <summary>
        /// Page resources are checked before application resources. For example, a key defined in
        /// both returns the page's converter. Returns null when the key is found nowhere.
        /// </summary>
        private IValueConverter GetTemplateConverter(string key)
        {
            // If the page holds the key but its value is not an IValueConverter, the as-cast
            // yields null and the application resources are not consulted.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value as IValueConverter;
            }

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
            {
                return appValue as IValueConverter;
            }

            return null;
        }
    }
}
