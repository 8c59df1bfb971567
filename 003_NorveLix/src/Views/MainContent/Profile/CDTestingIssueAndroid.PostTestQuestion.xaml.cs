using NorveLix.ViewModels.CDTesting;
using NorveLix.Views.MainContent.Views;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Expander;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    public partial class CDTestingIssueAndroid : ContentPage
    {
        /// <summary>
        /// Looks in the page's resources first, then the application's. A missing key throws from
        /// the application dictionary's indexer, and a resource that is not a converter throws on
        /// the cast.
        /// </summary>
        private IValueConverter GetConverter(string key)
        {
            if (this.Resources != null && this.Resources.TryGetValue(key, out var value))
            {
                return (IValueConverter)value;
            }
            return (IValueConverter)Xamarin.Forms.Application.Current.Resources[key];
        }

        private object CreatePostTestQuestionView()
        {
            var questionLayout = new StackLayout
            {
                Margin = new Thickness(10, 0, 10, 5),
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Each question row gets its own name scope, so "PostestAnswerView" can be registered
            // once per row without clashing.
            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(questionLayout, nameScope);
            // Disabling the layout also disables every child, including the answer list and the
            // expander.
            questionLayout.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsPostTestSubmitAllowed"));

            var questionLabel = new Label
            {
                Margin = new Thickness(7, 0, 0, 5),
                FontFamily = "Avenir",
                FontSize = 16,
                LineHeight = 1.2
            };
            questionLabel.SetBinding(Label.TextProperty, new Binding(".", converter: GetConverter("TestQuestionFormattingConverter")));
            questionLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
            questionLabel.TextType = TextType.Html;
            questionLayout.Children.Add(questionLabel);

            var introLabel = new Label
            {
                Margin = new Thickness(7, 0, 0, 5),
                FontFamily = "Avenir",
                FontSize = 16,
                LineHeight = 1.2
            };
            // The same converter is used here and for the text below; the "height" or "text"
            // parameter selects which value it returns.
            introLabel.SetBinding(VisualElement.HeightRequestProperty, new Binding(".", converter: GetConverter("TestQuestionIntroFormattingConverter"), converterParameter: "height"));
            introLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: GetConverter("TestQuestionIntroVisibilityConverter")));
            introLabel.SetBinding(Label.TextProperty, new Binding(".", converter: GetConverter("TestQuestionIntroFormattingConverter"), converterParameter: "text"));
            introLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
            introLabel.TextType = TextType.Html;
            questionLayout.Children.Add(introLabel);

            var answerList = new SfListView
            {
                StyleId = "PostestAnswerView",
                Margin = new Thickness(0)
            };
            nameScope.RegisterName("PostestAnswerView", answerList);
            // The height is computed from the Answers collection, so the nested list is sized to
            // its answers instead of the outer row.
            answerList.SetBinding(VisualElement.HeightRequestProperty, new Binding("Answers", converter: GetConverter("TestHeightConverter")));
            answerList.SetBinding(SfListView.ItemsSourceProperty, new Binding("Answers"));
            answerList.SelectionChanged += PostestAnswerView_SelectionChanged;
            answerList.SetAppThemeColor(SfListView.SelectionBackgroundColorProperty, Color.FromHex("#FFFFFF"), Color.FromHex("#121212"));
            // Selection mode is read from the page's view model, not from the question item, which
            // is why the source is the page.
            answerList.SetBinding(SfListView.SelectionModeProperty, new Binding("BindingContext.PostTestSelectionMode", source: this));
            answerList.VerticalOptions = LayoutOptions.Fill;
            // With CreateNewTemplate, each answer gets a freshly built row from
            // CreatePostTestAnswerView rather than a recycled one.
            answerList.SetValue(SfListView.ListViewCachingStrategyProperty, Syncfusion.ListView.XForms.ListViewCachingStrategy.CreateNewTemplate);
            answerList.SetValue(SfListView.ItemTemplateProperty, new DataTemplate(CreatePostTestAnswerView));
            questionLayout.Children.Add(answerList);

            // It starts expanded, and only the header is sized dynamically.
            var rationaleExpander = new SfExpander
            {
                IsEnabled = true,
                IsExpanded = true,
                DynamicSizeMode = DynamicSizeMode.Header
            };
            // Whether the rationale shows is decided by the converter from the question item, with
            // the page's submitted flag as its parameter.
            rationaleExpander.SetBinding(VisualElement.IsVisibleProperty, new Binding(".",
                converter: GetConverter("CDTestingRationalTextDisplayConverter"),
                converterParameter: new Binding("BindingContext.PostTest.Submitted", source: this)));

            var peerResponseLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#0083CA"),
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = "Avenir",
                FontSize = 16
            };
            peerResponseLabel.SetBinding(Label.TextProperty, new Binding("PeersResponse", converter: GetConverter("PeerResponseConverter")));
            peerResponseLabel.TextColor = Color.FromHex("#FCFAEF");
            rationaleExpander.Header = peerResponseLabel;

            var rationaleGrid = new Grid();
            var rationaleLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 5),
                BackgroundColor = Color.FromHex("#0083CA"),
                FontFamily = "Fira-Sans-Regular",
                FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Label)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Start
            };
            // RationalStatement is rendered as HTML because of TextType below.
            rationaleLabel.SetBinding(Label.TextProperty, new Binding("RationalStatement"));
            rationaleLabel.TextColor = Color.FromHex("#FCFAEF");
            rationaleLabel.TextType = TextType.Html;
            rationaleGrid.Children.Add(rationaleLabel);
            rationaleExpander.Content = rationaleGrid;
            questionLayout.Children.Add(rationaleExpander);

            return questionLayout;
        }
    }
}
