/*
 * Builds, in code, the view for a single pre-test question: a vertical stack holding the question
 * text, an optional intro, a single-select answer list and a peers-response line, in that order.
 * Most bindings resolve against the BindingContext the returned view inherits, which is the
 * question item. The rest use the page view model looked up by name. Those view-model bindings
 * gate whether answering is enabled and whether peer results are shown.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Player
{
    public partial class AudioPlayerPage : ContentPage
    {
        // Builds the view shown for one pre-test question: its text, its intro and the list of answers.
        private object CreatePreTestQuestionView()
        {
            // The element registered under this name in the page's namescope becomes the explicit
            // Source for the enabled and submitted bindings.
            var playerPageViewModel = this.FindByName<object>("PlayerPageViewModel");

            var questionLayout = new StackLayout
            {
                Margin = new Thickness(15, 20, 15, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Disabling the whole stack also disables the answer list, so selections can only
            // change while IsPreTestSubmitAllowed is true.
            questionLayout.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsPreTestSubmitAllowed", source: playerPageViewModel));

            var questionLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 0),
                FontFamily = "AvenirMedium",
                FontSize = 16,
                LineHeight = 1.2,
                TextType = TextType.Html
            };
            // The "." path passes the whole question object to the converter, and TextType.Html
            // renders its output as markup.
            questionLabel.SetBinding(Label.TextProperty, new Binding(".", converter: GetConverter("TestQuestionFormattingConverter")));
            // The first color applies to the light theme and the second to the dark theme.
            questionLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
            questionLayout.Children.Add(questionLabel);

            var introLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 0),
                FontFamily = "Avenir",
                FontSize = 16,
                LineHeight = 1.2,
                TextType = TextType.Html
            };
            introLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: GetConverter("TestQuestionIntroVisibilityConverter")));
            // Visibility and text both come from the question object through separate converters,
            // so the label hides itself when the intro converter says there is nothing to show.
            introLabel.SetBinding(Label.TextProperty, new Binding(".", converter: GetConverter("TestQuestionIntroFormattingConverter"), converterParameter: "text"));
            introLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
            questionLayout.Children.Add(introLabel);

            // Scrolling is off and rows use dynamic height, so the list grows to fit every answer
            // inside the outer layout instead of scrolling on its own.
            var PretestAnswerView = new Syncfusion.ListView.XForms.SfListView
            {
                Margin = new Thickness(0),
                AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.DynamicHeight,
                FooterSize = 0,
                HeaderSize = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsScrollingEnabled = false,
                ListViewCachingStrategy = Syncfusion.ListView.XForms.ListViewCachingStrategy.CreateNewTemplate,
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Single,
                VerticalOptions = LayoutOptions.StartAndExpand,
                ItemTemplate = CreatePreTestAnswerTemplate()
            };
            PretestAnswerView.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            // "Answers" has no explicit source, so it resolves against the question item.
            PretestAnswerView.SetBinding(Syncfusion.ListView.XForms.SfListView.ItemsSourceProperty, new Binding("Answers"));
            PretestAnswerView.SetAppThemeColor(Syncfusion.ListView.XForms.SfListView.SelectionBackgroundColorProperty, Color.FromHex("#FFFFFF"), Color.FromHex("#121212"));
            // Every single-selection change goes to PretestAnswerView_SelectionChanged.
            PretestAnswerView.SelectionChanged += PretestAnswerView_SelectionChanged;
            questionLayout.Children.Add(PretestAnswerView);

            var peersResponseLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 5),
                FontFamily = "Fira-Sans-Regular",
                FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Label)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // Peer results stay hidden until the view model's PreTest.Submitted is true.
            peersResponseLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("PreTest.Submitted", source: playerPageViewModel));
            peersResponseLabel.SetBinding(Label.TextProperty, new Binding("PeersResponse", converter: GetConverter("PeerResponseConverter")));
            peersResponseLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#121212"), Color.FromHex("#FFFFFF"));
            questionLayout.Children.Add(peersResponseLabel);

            // The stack is returned typed as object, so callers must cast it to use it as a View.
            return questionLayout;
        }
    }
}
