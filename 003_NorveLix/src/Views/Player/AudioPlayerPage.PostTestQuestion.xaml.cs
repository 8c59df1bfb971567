/*
 * Builds the post-test question view in code as a vertical stack: the question text, an optional
 * intro, the answer list, and an expander that shows the peer response as its header and the
 * rationale as its content. Item-level bindings use the binding context the returned layout
 * inherits ("." or paths such as "Answers"), while enablement and selection mode are bound to the
 * page's PlayerPageViewModel through an explicit source. Converters are found by key through
 * FindTemplateConverter, which looks in the page resources before the application resources.
 */
using NorveLix.Utils;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Expander;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Player
{
    public partial class AudioPlayerPage : ContentPage
    {
        private object LoadPostTestQuestionTemplate()
        {
            var layout = new StackLayout
            {
                Margin = new Thickness(15, 20, 15, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The explicit source ties enablement to the view model rather than the item, and
            // because children inherit IsEnabled, the answer list and expander are disabled
            // whenever IsPostTestSubmitAllowed is false.
            layout.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsPostTestSubmitAllowed", source: PlayerPageViewModel));

            var questionLabel = new Label
            {
                Margin = new Thickness(0),
                FontFamily = "AvenirMedium",
                FontSize = 16,
                LineHeight = 1.2,
                TextType = TextType.Html
            };
            // Binding to "." hands the whole item to the converter, which produces the HTML the
            // label renders; each SetAppThemeColor call gives the light-theme color first and the
            // dark-theme color second.
            questionLabel.SetBinding(Label.TextProperty, new Binding(".", converter: FindTemplateConverter("TestQuestionFormattingConverter")));
            questionLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
            layout.Children.Add(questionLabel);

            var introLabel = new Label
            {
                Margin = new Thickness(7, 0, 0, 5),
                FontFamily = "Avenir",
                FontSize = 16,
                LineHeight = 1.2,
                TextType = TextType.Html
            };
            // Visibility and text both come from the whole item, so the intro shows only when its
            // visibility converter allows it; the "text" parameter is passed to the formatting
            // converter.
            introLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: FindTemplateConverter("TestQuestionIntroVisibilityConverter")));
            introLabel.SetBinding(Label.TextProperty, new Binding(".", converter: FindTemplateConverter("TestQuestionIntroFormattingConverter"), converterParameter: "text"));
            introLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
            layout.Children.Add(introLabel);

            var answerList = new SfListView
            {
                StyleId = "PostestAnswerView",
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            answerList.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            answerList.SetValue(SfListView.AutoFitModeProperty, AutoFitMode.DynamicHeight);
            answerList.SetValue(SfListView.FooterSizeProperty, 0d);
            answerList.SetValue(SfListView.HeaderSizeProperty, 0d);
            // With scrolling off and DynamicHeight autofit, each row sizes to its content and the
            // list does not scroll inside the stack.
            answerList.SetValue(SfListView.IsScrollingEnabledProperty, false);
            answerList.SetBinding(SfListView.ItemsSourceProperty, new Binding("Answers"));
            // CreateNewTemplate builds a fresh item template per answer instead of reusing one.
            answerList.SetValue(SfListView.ListViewCachingStrategyProperty, Syncfusion.ListView.XForms.ListViewCachingStrategy.CreateNewTemplate);
            answerList.SetAppThemeColor(SfListView.SelectionBackgroundColorProperty, Color.FromHex("#FFFFFF"), Color.FromHex("#121212"));
            answerList.SelectionChanged += PostestAnswerView_SelectionChanged;
            // Selection mode comes from the view model, so whether answers can be picked is
            // decided there, not per item.
            answerList.SetBinding(SfListView.SelectionModeProperty, new Binding("PostTestSelectionMode", source: PlayerPageViewModel));
            // Unlike the converters, this template is read from the page resources only, and the
            // indexer throws if the key is absent.
            answerList.SetValue(SfListView.ItemTemplateProperty, (DataTemplate)Resources["PostTestAnswerItemTemplate"]);
            layout.Children.Add(answerList);

            var rationaleExpander = new SfExpander
            {
                IsEnabled = true,
                IsExpanded = true
            };
            rationaleExpander.SetValue(SfExpander.DynamicSizeModeProperty, DynamicSizeMode.Both);
            rationaleExpander.SetAppThemeColor(SfExpander.HeaderBackgroundColorProperty, Color.FromHex("#F4F4F4"), Color.FromHex("#515151"));
            rationaleExpander.SetAppThemeColor(SfExpander.IconColorProperty, Color.FromHex("#005B92"), Color.FromHex("#F6F6F6"));
            // The converter parameter is read once, when this layout is built; a later change to
            // Submitted does not re-run this binding, and a null PostTest passes null.
            rationaleExpander.SetBinding(VisualElement.IsVisibleProperty, new Binding(
                ".",
                converter: FindTemplateConverter("RationalTextDisplayVisibilityConverter"),
                converterParameter: PlayerPageViewModel.PostTest?.Submitted));

            var peerResponseLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 5),
                FontFamily = "Avenir",
                FontSize = 16,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            peerResponseLabel.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.FromHex("#F4F4F4"), Color.FromHex("#515151"));
            // "PeersResponse" is resolved against the item and shaped by the converter into the
            // header text.
            peerResponseLabel.SetBinding(Label.TextProperty, new Binding("PeersResponse", converter: FindTemplateConverter("PeerResponseConverter")));
            peerResponseLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#005B92"), Color.FromHex("#F6F6F6"));
            rationaleExpander.Header = peerResponseLabel;

            var rationaleGrid = new Grid();
            var rationaleLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 5),
                FontFamily = "Fira-Sans-Regular",
                FontSize = Device.GetNamedSize(NamedSize.Body, typeof(Label)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.WordWrap,
                TextType = TextType.Html
            };
            rationaleLabel.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.FromHex("#F4F4F4"), Color.FromHex("#515151"));
            // The rationale is bound without a converter and rendered as HTML, so the item
            // supplies its final markup.
            rationaleLabel.SetBinding(Label.TextProperty, new Binding("RationalStatement"));
            rationaleLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#005B92"), Color.FromHex("#F6F6F6"));
            rationaleGrid.Children.Add(rationaleLabel);
            rationaleExpander.Content = rationaleGrid;

            layout.Children.Add(rationaleExpander);
            return layout;
        }

        /// <summary>
        /// Returns the converter stored under the key, page resources first, then application
        /// resources. A missing key, or a value that is not an IValueConverter, yields null, and a
        /// binding given a null converter passes the source value through unchanged.
        /// </summary>
        private IValueConverter FindTemplateConverter(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as IValueConverter;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }
    }
}
