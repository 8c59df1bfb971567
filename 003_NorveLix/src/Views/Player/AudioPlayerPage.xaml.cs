/*
 * Code-behind for a full-screen audio lecture player page. A caller passes in a list of lectures;
 * the page hands the chosen lecture to its view model, loads that lecture's data on a background
 * task, and draws the star rating, the pre-test, post-test and evaluation lists, and an accordion
 * of sections. MessagingCenter messages from the view model and the connectivity service drive
 * several things: re-hosting the test lists, reloading tests when the device comes back online,
 * and opening the evaluation section after a post-test. Expansion of accordion items depends on
 * connectivity and test state. The accordion's height switches between a collapsed 200 and the
 * player grid's height plus 200.
 */
using ApiSDK.Accreditation;
using ApiSDK.MyLibrary;
using NorveLix.Converters;
using NorveLix.Models;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Utils;
using NorveLix.ViewModels;
using MediaManager;
using Microsoft.AppCenter.Analytics;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Accordion;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.Player
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AudioPlayerPage : ContentPage
    {
        #region Variables

        /// <summary>
        /// Cast from BindingContext in the constructor and used by the instance handlers below. It
        /// holds whatever BindingContext the XAML set during InitializeComponent; the cast throws
        /// if that object is of another type.
        /// </summary>
        private AudioPlayerPageViewModel audioplayerviewmodel;

        /// <summary>
        /// Lazily created shared page returned by AudioPlayerPageInstance. The back-online handler
        /// reaches the view model through this instance rather than through the page that
        /// subscribed.
        /// </summary>
        private static AudioPlayerPage audioPlayerPage = null;
        private static AudioPlayerPage audioPlayerPageIOS = null;

        public ObservableCollection<LibraryForSP> playlistLectures = new ObservableCollection<LibraryForSP>();

        /// <summary>
        /// True from construction until the first Android OnAppearing, so Android rebuilds the test
        /// list hosts only once per page instance.
        /// </summary>
        private bool IsfirstLoad;
        /// <summary>
        /// Passed to the view model as LectureIdsList each time a lecture or playlist starts. It is
        /// the same list object, so later changes to it are seen through that property.
        /// </summary>
        public List<int> LectureIds = new List<int>();

        /// <summary>
        /// Accordion item indexes that may expand without a connection. Accordion_Expanding cancels
        /// every other index while offline.
        /// </summary>
        private readonly int[] allowedAccordionsinOfflineMode = { 0, 2 };

        /// <summary>
        /// Accordion index of the evaluation section. The kOpenEvaluationSection handler also uses
        /// the literal 4 to expand it, so the two must change together.
        /// </summary>
        private readonly int evaluationItemIndex = 4;

        #endregion Variables

        #region Constructors

        public AudioPlayerPage()
        {
            InitializeComponent();
            IsfirstLoad = true;
            // Read after InitializeComponent because that is where the XAML assigns
            // BindingContext.
            audioplayerviewmodel = (AudioPlayerPageViewModel)this.BindingContext;
            Shell.SetNavBarIsVisible(this, false);

            // Templates of the test lists (built in code).
            PreTestList.HeaderTemplate = CreatePreTestHeaderTemplate();
            PreTestList.ItemTemplate = new DataTemplate(CreatePreTestQuestionView);
            PreTestList.FooterTemplate = new DataTemplate(LoadPreTestSubmitTemplate);
            PostTestList.HeaderTemplate = PostTestTemplate;
            PostTestList.ItemTemplate = new DataTemplate(LoadPostTestQuestionTemplate);
            PostTestList.FooterTemplate = new DataTemplate(InitializePostTestView);
            // The ResourceDictionary indexer throws if EvaluationHeaderTemplate is not defined in
            // this page's resources.
            EvaluationTestList.HeaderTemplate = (DataTemplate)Resources["EvaluationHeaderTemplate"];
            EvaluationTestList.ItemTemplate = CreateEvaluationQuestionTemplate();
            EvaluationTestList.FooterTemplate = CreateEvaluationFooterTemplate();

            // Each "UpdateUI" message from the view model re-hosts the test lists for the current
            // platform. The lambda is async but awaits nothing, so it runs synchronously.
            MessagingCenter.Subscribe<AudioPlayerPageViewModel>(this, "UpdateUI", async (sender) =>
            {
                updateUI();
            });

            // The connectivity state is checked again before acting on the back-online message.
            MessagingCenter.Subscribe<InternetConnectivity>(this, Constants.kSystemBackOnlineEvent, async (sender) =>
            {
                // Only execute the statements if internet is connected.
                if (InternetConnectivity.Instance.IsConnected)
                {
                    // Creates the shared page if none exists yet, so the reload targets that
                    // page's view model, which need not be this page's.
                    var reference = AudioPlayerPageInstance();

                    if (reference == null)
                        return;

                    var viewModel = (AudioPlayerPageViewModel)reference.BindingContext;

                    if (viewModel == null)
                        return;

                    // Load the test only if the pre/post test was not already attempted. The not null check is there because if
                    // the user had already opened the player page with the internet connected, the lectureLoadedforTest will not be null and so
                    // User won't be able to attempt the accreditation when he comes back after losing the signal.

                    if (viewModel.lectureLoadedforTest == null
                        || (viewModel.lectureLoadedforTest != null && viewModel.Lecture != null && viewModel.lectureLoadedforTest.LectureId != viewModel.Lecture.LectureId))
                    {
                        // For example, a test loaded for lecture 12 while lecture 15 is now
                        // current has a different id, so the test is loaded again. If both are
                        // lecture 12, nothing is reloaded.
                        await viewModel.LoadTest();
                    }
                }
            });

            // Sent with a string argument that is passed on to the success modal. Item 3 is
            // collapsed before item 4 is expanded, so the post-test and evaluation sections are
            // not open together.
            MessagingCenter.Subscribe<AudioPlayerPageViewModel, string>(this, Constants.kOpenEvaluationSection, (sender, arg) =>
            {
                if (audioplayerviewmodel == null)
                    return;

                Accordion.Items[3].IsExpanded = false;
                Accordion.Items[4].IsExpanded = true;

                // Same sizing rule as Bindable_Expanded: a player grid 600 high gives an accordion
                // request of 800.
                Accordion.HeightRequest = AudioViewGrid.Height + 200;

                OpenPostTestSuccessModal(arg);

                // Returning true keeps the timer firing every second and false stops it. It stops
                // only once the kWhatsNewPostTest flag is set and the evaluation list has an items
                // source. Clearing the flag makes that scroll to the last question happen once.
                Device.StartTimer(TimeSpan.FromMilliseconds(1000), () =>
                {
                    var result = Preferences.Get(Constants.kWhatsNewPostTest, false);

                    if (result && EvaluationTestList != null && EvaluationTestList.ItemsSource != null)
                    {
                        var finalItem = EvaluationTestList.ItemsSource.Cast<object>().LastOrDefault();

                        EvaluationTestList.ScrollTo(finalItem);

                        Preferences.Set(Constants.kWhatsNewPostTest, false);

                        return false;
                    }

                    return true;
                });
            });
        }

        #endregion Constructors

        #region Abstract Methods

        /// <summary>
        /// Place where the view is shown
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            //Update UI
            //Update only on apperaing of view for android
            if (Device.RuntimePlatform == Device.Android)
            {
                // Platforms other than Android and iOS skip the rebuild here and get it only
                // through the UpdateUI message.
                if (IsfirstLoad)
                {
                    updateUI();
                    //This will be done to prevent updateUI called everytime when view is loaded
                    IsfirstLoad = false;
                }
            }
            //For IOS Up date UI everytime on view appearing
            else if (Device.RuntimePlatform == Device.iOS)
            {
                updateUI();
            }
        }

        #endregion Abstract Methods

        #region Custom Methods

        /// <summary>
        /// updateUI
        /// </summary>
        public void updateUI()
        {
            // Moves the shared PreTestListKey and PostTestListKey lists out of the page resources
            // and into their host grids. On iOS each list is wrapped in a new ScrollView and
            // TestScrollEnable is set false; on Android the list is added directly and
            // TestScrollEnable is true. Each host and its child get a height bound to
            // AudioViewGrid.Height through ListHeightConverter, so both follow the player grid's
            // size.
            if (Device.RuntimePlatform == Device.iOS)
            {
                audioplayerviewmodel.TestScrollEnable = false;

                // The `as` lookup yields null if the resource is not an SfListView, which leaves
                // the ScrollView empty.
                ScrollView preChildScroll = new ScrollView()
                {
                    Content = MainContentPage.Resources["PreTestListKey"] as SfListView,

                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                PreTestContentMainGrid.SetBinding(Grid.HeightRequestProperty,
                        new Binding()
                        {
                            Path = "Height",
                            Source = AudioViewGrid,
                            Converter = new ListHeightConverter()
                        });

                preChildScroll.SetBinding(Grid.HeightRequestProperty,
                    new Binding()
                    {
                        Path = "Height",
                        Source = AudioViewGrid,
                        Converter = new ListHeightConverter()
                    });

                // Removing the first child before adding the new host keeps repeated calls, such
                // as every iOS appearance, from stacking hosts in the grid.
                if (PreTestContentMainGrid.Children.Count > 0)
                {
                    PreTestContentMainGrid.Children.RemoveAt(0);
                }

                PreTestContentMainGrid.Children.Add(preChildScroll);

                ScrollView postChildScroll = new ScrollView()
                {
                    Content = MainContentPage.Resources["PostTestListKey"] as SfListView,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                PostTestContentMainGrid.SetBinding(Grid.HeightRequestProperty,
                        new Binding()
                        {
                            Path = "Height",
                            Source = AudioViewGrid,
                            Converter = new ListHeightConverter()
                        });

                postChildScroll.SetBinding(Grid.HeightRequestProperty,
                   new Binding()
                   {
                       Path = "Height",
                       Source = AudioViewGrid,
                       Converter = new ListHeightConverter()
                   });

                if (PostTestContentMainGrid.Children.Count > 0)
                {
                    PostTestContentMainGrid.Children.RemoveAt(0);
                }

                PostTestContentMainGrid.Children.Add(postChildScroll);
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                audioplayerviewmodel.TestScrollEnable = true;

                // Unlike iOS, the resource list itself becomes the grid child, with no ScrollView
                // wrapper.
                var preChildList = MainContentPage.Resources["PreTestListKey"] as SfListView;

                PreTestContentMainGrid.SetBinding(Grid.HeightRequestProperty,
                        new Binding()
                        {
                            Path = "Height",
                            Source = AudioViewGrid,
                            Converter = new ListHeightConverter()
                        });

                preChildList.SetBinding(Grid.HeightRequestProperty
                    , new Binding()
                    {
                        Path = "Height",
                        Source = AudioViewGrid,
                        Converter = new ListHeightConverter()
                    });

                if (PreTestContentMainGrid.Children.Count > 0)
                {
                    PreTestContentMainGrid.Children.RemoveAt(0);
                }

                PreTestContentMainGrid.Children.Add(preChildList);

                var postChildList = MainContentPage.Resources["PostTestListKey"] as SfListView;

                PostTestContentMainGrid.SetBinding(Grid.HeightRequestProperty,
                        new Binding()
                        {
                            Path = "Height",
                            Source = AudioViewGrid,
                            Converter = new ListHeightConverter()
                        });

                postChildList.SetBinding(Grid.HeightRequestProperty
                    , new Binding()
                    {
                        Path = "Height",
                        Source = AudioViewGrid,
                        Converter = new ListHeightConverter()
                    });

                if (PostTestContentMainGrid.Children.Count > 0)
                {
                    PostTestContentMainGrid.Children.RemoveAt(0);
                }

                PostTestContentMainGrid.Children.Add(postChildList);
            }
        }

        /// <summary>
        /// Sends the "scrolled" analytics event once, guarded by a flag on the view model. The
        /// "bottom" event fires on every scroll callback at or past the end, so it can repeat.
        /// Example: content 1500 high in a 600-high view gives a difference of 900, and any ScrollY
        /// of 900 or more counts as the bottom. Content shorter than the view gives a negative
        /// difference, so any scroll counts.
        /// </summary>
        private void OnScrolledObjective(object sender, ScrolledEventArgs e)
        {
            if (!(sender is ScrollView scrollView))
                return;

            var differenceinscrollsize = scrollView.ContentSize.Height - scrollView.Height;
            if (!audioplayerviewmodel.objectives_scrolled)
            {
                // capturing this step once user starts scrolling
                Analytics.TrackEvent("Player_Objectives_Scrolled");
                audioplayerviewmodel.objectives_scrolled = true;
            }

            if (differenceinscrollsize <= e.ScrollY)
            {
                // capturing this step only if user fully reached bottom of this scroll review
                Analytics.TrackEvent("Player_Objectives_Scrolled_Bottom");
            }
        }

        /// <summary>
        /// Same tracking as OnScrolledObjective, using the summary_scrolled flag and the summary
        /// event names.
        /// </summary>
        private void OnScrolledSummary(object sender, ScrolledEventArgs e)
        {
            if (!(sender is ScrollView scrollView))
                return;

            var differenceinscrollsize = scrollView.ContentSize.Height - scrollView.Height;
            if (!audioplayerviewmodel.summary_scrolled)
            {
                // capturing this step once user starts scrolling
                Analytics.TrackEvent("Player_Summary_Scrolled");
                audioplayerviewmodel.summary_scrolled = true;
            }

            if (differenceinscrollsize <= e.ScrollY)
            {
                // capturing this step only if user fully reached bottom of this scroll review
                Analytics.TrackEvent("Player_Summary_Scrolled_Bottom");
            }
        }

        /// <summary>
        /// Runs three checks in order, and the first match cancels the expansion. While offline,
        /// any index other than 0 or 2 is refused with a toast. The evaluation item is refused
        /// silently while EvaluationAccordionEnable is false. For IsCRNAUser, the evaluation item
        /// is refused with a toast until the post-test is submitted. e.Cancel is set before each
        /// await because this async void handler returns to the event raiser at its first await.
        /// </summary>
        private async void Accordion_Expanding(object sender, ExpandingAndCollapsingEventArgs e)
        {
            if (!allowedAccordionsinOfflineMode.Contains(e.Index))
            {
                if (!InternetConnectivity.Instance.IsConnected)
                {
                    e.Cancel = true;

                    await Utility.ShortAlert(AppResource.SystemAppFunctionalityNotAvailableInOfflineModeMessage);

                    return;
                }
            }

            if (e.Index == evaluationItemIndex && !audioplayerviewmodel.EvaluationAccordionEnable)
            {
                e.Cancel = true;

                return;
            }

            if (e.Index == evaluationItemIndex && audioplayerviewmodel.IsCRNAUser)
            {
                if (audioplayerviewmodel.IsPostTestSubmitted == false)
                {
                    e.Cancel = true;

                    await Utility.ShortAlert(AppResource.CompletePosttestBeforeEvaluationMessage);
                    return;
                }
            }
        }

        /// <summary>
        /// Creates the page on the first call and returns that same instance on every later call.
        /// </summary>
        public static AudioPlayerPage AudioPlayerPageInstance()
        {
            if (audioPlayerPage == null)
            {
                audioPlayerPage = new AudioPlayerPage();
            }

            return audioPlayerPage;
        }

        private void GetLectureDataByID()
        {
            // The fetched result is ignored here; only the success flag is passed on to redraw the
            // stars.
            audioplayerviewmodel.GetLectureDataByID((result, success) => LoadRating(success));
        }

        /// <summary>
        /// LoadRating
        /// </summary>
        private void LoadRating(bool isSuccess)
        {
            // A failed fetch leaves the stars already shown untouched.
            if (!isSuccess)
                return;

            StackLayoutRating.Children.Clear();

            // this is to calculate rounding properly for the star rating
            var rating = Math.Round((double)(audioplayerviewmodel.Lecture?.Rating ?? 0) * 10) / 10;
            var floatpart = rating - Math.Truncate(rating);
            rating = Math.Truncate(rating);
            var halffilled = false;

            Image GenImageCtrl(string lightSource, string darkSource)
            {
                var img = new Image();

                // SetOnAppTheme below sets Source again, using the light or dark embedded resource
                // for the current theme, and the shown image comes from that call.
                img.Source = "{AppThemeBinding Light={converters:ImageResourceExtension NorveLix.Resources.Images." + lightSource + "}, Dark={converters:ImageResourceExtension NorveLix.Resources.Images." + darkSource + "}}";
                img.VerticalOptions = LayoutOptions.FillAndExpand;
                img.HorizontalOptions = LayoutOptions.FillAndExpand;
                img.Aspect = Aspect.AspectFit;

                img.SetOnAppTheme(Image.SourceProperty,
                    ImageSource.FromResource("NorveLix.Resources.Images." + lightSource)
                    , ImageSource.FromResource("NorveLix.Resources.Images." + darkSource));

                return img;
            }

            // Always adds exactly five images: each slot is filled, half-filled or empty.
            for (var i = 0; i < 5; i++)
            {
                var filled = false;
                if (i < rating)
                {
                    StackLayoutRating.Children.Add(GenImageCtrl("CardStarFilledX.png", "CardStarFilledDarkX.png"));
                    filled = true;
                }
                // The half star goes in the first slot past the whole part, and halffilled limits
                // it to one.
                if (i >= rating && floatpart > 0 && floatpart >= .5 && !halffilled)
                {
                    StackLayoutRating.Children.Add(GenImageCtrl("CardStarHalfFilledLightX.png", "CardStarHalfFilledDarkX.png"));
                    halffilled = true;
                    filled = true;
                }
                if (!filled)
                {
                    StackLayoutRating.Children.Add(GenImageCtrl("CardStarEmptyX.png", "CardStarEmptyDarkX.png"));
                }
            }
        }

        private void Bindable_Expanded(object sender, ExpandedAndCollapsedEventArgs e)
        {
            if (sender is SfAccordion accordion)
            {
                // Expanding any item sizes the accordion to the player grid plus 200, for example
                // 800 for a 600-high grid.
                var isAnyItemExpanded = accordion.Items.Any(a => a.IsExpanded);
                if (isAnyItemExpanded)
                {
                    Accordion.HeightRequest = AudioViewGrid.Height + 200;
                }
            }
        }

        private void Bindable_Collapsed(object sender, ExpandedAndCollapsedEventArgs e)
        {
            if (sender is SfAccordion accordion)
            {
                // Only when every item is closed does the accordion shrink back to 200; otherwise
                // it keeps the grid-plus-200 height.
                var isAllItemCollapsed = accordion.Items.All(a => !a.IsExpanded);
                if (isAllItemCollapsed)
                {
                    Accordion.HeightRequest = 200;
                }
                else
                {
                    Accordion.HeightRequest = AudioViewGrid.Height + 200;
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Sends the shared MiniPlayerModel so that listeners can decide whether to show the
            // mini player once this page is gone.
            MessagingCenter.Send<MiniPlayerModel>(MiniPlayerModel.GetMiniPlayerModel(), "ShouldIShowMiniPlayer");

            // Collapses every section and resets the height, so the page opens collapsed next
            // time.
            foreach (var item in Accordion.Items)
            {
                item.IsExpanded = false;
            }

            Accordion.HeightRequest = 200;
        }

        /// <summary>
        /// Saves the slider value as a bookmark on every value change, except when the value is
        /// exactly 1. Exceptions are caught and logged, because an exception escaping an async void
        /// handler is not observed by any caller.
        /// </summary>
        private async void SeekToMediaPosition(object sender, ValueChangedEventArgs e)
        {
            try
            {
                if (LectureLength.Value != 1)
                {
                    await audioplayerviewmodel.UpdateBookmark(LectureLength.Value);
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while seeking player to media position.");
            }
        }

        private void Slider_DragCompleted(object sender, EventArgs e)
        {
            var slider = sender as Slider;
            // The media is seeked only when a drag ends, with the slider value in seconds; for
            // example, 90 seeks to 1:30.
            CrossMediaManager.Current.SeekTo(TimeSpan.FromSeconds(slider.Value));
        }

        /// <summary>
        /// When user moves from static accordian to fullscreen player, startPlaylingPlaylist() is called.
        /// </summary>
        /// <param name="lectures"></param>
        /// <param name="isSample"></param>
        public async Task<bool> startPlaylingPlaylist(ObservableCollection<LibraryForSP> lectures, bool isSample = false)
        {
            try
            {
                // The first lecture becomes current after its library properties load. The
                // post-save flag is cleared and the view model marked busy, then GetDataAsync runs
                // on the thread pool. The method returns true even when an exception is caught and
                // logged.
                audioplayerviewmodel.Lectures = lectures;

                if (lectures != null && lectures.Count > 0)
                {
                    await lectures[0].LoadLibraryProperties();
                }

                audioplayerviewmodel.Lecture = lectures[0];
                audioplayerviewmodel.LectureIdsList = LectureIds;
                audioplayerviewmodel.IsPostSaveValid = false;
                audioplayerviewmodel.IsBusy = true;

                // ConfigureAwait(false) lets the code after this await run off the UI thread.
                await Task.Run(async () =>
                {
                    await GetDataAsync(isSample);
                }).ConfigureAwait(false);

                // Reached only if no exception was thrown, so PlayAllDoubleTapMain stays as it was
                // when loading fails.
                Constants.PlayAllDoubleTapMain = false;
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error playing playlist");
            }

            return true;
        }

        public async Task<bool> startPlaylingLecture(ObservableCollection<LibraryForSP> lectureToPlay, int position, bool isSample = false)
        {
            try
            {
                // Same flow as startPlaylingPlaylist, but the current lecture is the one at
                // position. An out-of-range position throws, and the exception is logged in the
                // catch below.
                this.audioplayerviewmodel.Lectures = lectureToPlay;

                if (lectureToPlay != null && lectureToPlay[position] != null)
                {
                    await lectureToPlay[position].LoadLibraryProperties();
                }

                this.audioplayerviewmodel.Lecture = lectureToPlay[position];
                this.audioplayerviewmodel.LectureIdsList = LectureIds;
                this.audioplayerviewmodel.IsPostSaveValid = false;

                this.audioplayerviewmodel.IsBusy = true;

                await Task.Run(async () =>
                {
                    await GetDataAsync(isSample);
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error playing lecture");
            }

            return true;
        }

        private void Accordion_OnBindingContextChanged(object sender, EventArgs e)
        {
        }

        private void PretestAnswerView_SelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            // The sender is one question's answer list. Its ItemsSource holds that question's
            // answers.
            var viewModel = (sender as SfListView).ItemsSource as ObservableCollection<AnswerDto>;

            if (e.AddedItems == null || e.AddedItems.Count == 0)
                return;

            var selectedAnswerWrapper = e.AddedItems[0];

            if (viewModel != null && audioplayerviewmodel.IsPreTestSubmitAllowed)
            {
                foreach (AnswerDto item in viewModel)
                {
                    // Single choice within the question: only the first added item stays selected,
                    // compared by reference. This happens only while IsPreTestSubmitAllowed, and
                    // the view model then revalidates the answers.
                    item.IsSelected = selectedAnswerWrapper == item;
                }

                audioplayerviewmodel.ValidatePreTestAnswers();
            }
        }

        private void PostestAnswerView_SelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            var viewModel = (sender as SfListView).ItemsSource as ObservableCollection<AnswerDto>;

            // e.AddedItems can come empty when the post test is retaken
            if (e.AddedItems == null || (e.AddedItems != null && e.AddedItems.Count == 0))
                return;

            var selectedAnswerWrapper = e.AddedItems[0];

            // the below code is to avoid the crazy issue where if the user had retaken the posttest already the old selection will still be there
            // because this selectionchanged event will be called
            if (audioplayerviewmodel.IsPostTestRetakeCommandExecuted
                && audioplayerviewmodel.SelectedCorrectAnswersinCurrentAttempt.Contains(((AnswerDto)selectedAnswerWrapper).Id))
                return;

            if (viewModel != null && audioplayerviewmodel.IsPostTestSubmitAllowed)
            {
                foreach (AnswerDto item in viewModel)
                {
                    // IsPostSaveValid becomes true only when some answer's selection actually
                    // flips. Tapping the answer that is already selected changes nothing, so the
                    // flag stays as it was.
                    var wasSelected = item.IsSelected;

                    item.IsSelected = selectedAnswerWrapper == item;

                    if (wasSelected != item.IsSelected)
                        audioplayerviewmodel.IsPostSaveValid = true;
                }

                audioplayerviewmodel.ValidatePostTestAnswers();
            }
        }

        #endregion Custom Methods
    }
}
