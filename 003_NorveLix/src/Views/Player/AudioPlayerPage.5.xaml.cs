using NorveLix.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Player
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AudioPlayerPage : ContentPage
    {
        public AudioPlayerPage()
        {
            InitializeComponent();

            // The page reads its view model from the PlayerPage that hosts its NavigationPage, so
            // it shares state with the rest of the player.
            BindingContext = ((Parent as NavigationPage).Parent as PlayerPage).ArticleViewModel;
            ((ArticleViewModel)BindingContext).MessagingCenter.Subscribe<ArticleViewModel, AudioStatusEventArgs>(this, "AudioStatusChanged", StatusChanged);

        }
        /// <summary>
        /// The bar takes AudioProgress from the view model rather than from the message arguments.
        /// </summary>
        private void StatusChanged(ArticleViewModel sender, AudioStatusEventArgs args)
        {
            progressBar.Progress = ((ArticleViewModel)BindingContext).AudioProgress;
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Each answer's Selected flag is kept in step with the list, and submit permission is
        /// recalculated after every change.
        /// </summary>
        private void PretestAnswerView_SelectionChanged(object sender, Syncfusion.ListView.XForms.ItemSelectionChangedEventArgs e)
        {
            // An added item means the member picked this answer. The first added item becomes the
            // list's single selection, which keeps one answer per question.
            if (e.AddedItems.Count > 0)
            {
                ArticleViewModel avn = (ArticleViewModel)BindingContext;
                (sender as Syncfusion.ListView.XForms.SfListView).SelectedItem = ((PeerAnswer)e.AddedItems[0]);
                // The answer is matched by Id within PreTest.Answers, so the flag is set on the
                // model object even if the list item is a different instance.
                avn.PreTest.Answers.Find(an => an.Id == ((PeerAnswer)e.AddedItems[0]).Id).Selected = true;
                


            }
            else
            {
                // With nothing added, the first removed item is the answer being cleared.
                ArticleViewModel avn = (ArticleViewModel)BindingContext;
                avn.PreTest.Answers.Find(an => an.Id == ((PeerAnswer)e.RemovedItems[0]).Id).Selected = false;
            }
            ((ArticleViewModel)BindingContext).SetPreTestSubmitAllowed();
        }

        // Builds the view shown for one pre-test question: its text, its intro and the list of answers.
        private object CreatePreTestQuestionView()
        {
            var playerPageViewModel = this.FindByName<object>("PlayerPageViewModel");

            var questionLayout = new StackLayout
            {
                Margin = new Thickness(15, 20, 15, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The whole question, including its answers, is enabled only while
            // IsPreTestSubmitAllowed is true on the page's view model.
            questionLayout.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsPreTestSubmitAllowed", source: playerPageViewModel));

            var questionLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 0),
                FontFamily = "AvenirMedium",
                FontSize = 16,
                LineHeight = 1.2,
                TextType = TextType.Html
            };
            // This binds to the question item itself. The converter turns it into HTML for the
            // label.
            questionLabel.SetBinding(Label.TextProperty, new Binding(".", converter: GetConverter("TestQuestionFormattingConverter")));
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
            // The intro is shown only when the visibility converter allows it for this question.
            introLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: GetConverter("TestQuestionIntroVisibilityConverter")));
            introLabel.SetBinding(Label.TextProperty, new Binding(".", converter: GetConverter("TestQuestionIntroFormattingConverter"), converterParameter: "text"));
            introLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
            questionLayout.Children.Add(introLabel);

            var PretestAnswerView = new Syncfusion.ListView.XForms.SfListView
            {
                Margin = new Thickness(0),
                AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.DynamicHeight,
                FooterSize = 0,
                HeaderSize = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsScrollingEnabled = false,
                ListViewCachingStrategy = Syncfusion.ListView.XForms.ListViewCachingStrategy.CreateNewTemplate,
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.None,
                VerticalOptions = LayoutOptions.StartAndExpand,
                ItemTemplate = new DataTemplate(CreatePreTestAnswerView)
            };
            PretestAnswerView.SetValue(Layout.PaddingProperty, new Thickness(0));
            // Answers resolves against the question item that is this template's binding context.
            PretestAnswerView.SetBinding(Syncfusion.ListView.XForms.SfListView.ItemsSourceProperty, new Binding("Answers"));
            PretestAnswerView.SetAppThemeColor(Syncfusion.ListView.XForms.SfListView.SelectionBackgroundColorProperty, Color.FromHex("#FFFFFF"), Color.FromHex("#121212"));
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
            // Peer responses appear only after the pre-test has been submitted, tied to the page
            // view model rather than the question.
            peersResponseLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("PreTest.Submitted", source: playerPageViewModel));
            peersResponseLabel.SetBinding(Label.TextProperty, new Binding("PeersResponse", converter: GetConverter("PeerResponseConverter")));
            peersResponseLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#121212"), Color.FromHex("#FFFFFF"));
            questionLayout.Children.Add(peersResponseLabel);

            return questionLayout;
        }

        private IValueConverter GetConverter(string key)
        {
            // A converter is looked up in the page's resources first, then in the application's. A
            // missing key in both makes the indexer throw.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (IValueConverter)value;
            return (IValueConverter)Application.Current.Resources[key];
        }

    }
}
