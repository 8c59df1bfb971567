/*
 * Hosts the search results screen: a two-tab view, where tab 0 and tab 1 each hold a NewLibrary
 * whose LibraryViewModel does the searching. Index 1 is the tab used when isCatalog is true. The
 * keyword, search type, playlist id and a JSON filter list come in through Shell query properties;
 * OnAppearing then lays the page out by SearchType. AddKeywordFIlterAndSearch rewrites the chosen
 * view model's keyword filters, and GetLectures refetches and updates the result count, the add
 * button and add-to-playlist mode. MessagingCenter messages and button handlers create or remove a
 * discoverability playlist named after HeaderTitle, and toggle the search bar and mini player.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ApiSDK.MyLibrary;
using ApiSDK.Playlists.Requests;
using NorveLix.Behaviors;
using NorveLix.Extensions;
using NorveLix.Fonts;
using NorveLix.Interfaces;
using NorveLix.Models;
using NorveLix.Services;
using NorveLix.Utils;
using NorveLix.ViewModels;
using NorveLix.ViewModels.Discoverability;
using NorveLix.Views.Cells;
using NorveLix.Views.Custom_Views;
using NorveLix.Views.MainContent.Library;
using NorveLix.Views.MainContent.Playlists;
using NorveLix.Views.MainContent.Views;
using NorveLix.Views.MainContent.Views.Library;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Utility = NorveLix.Utils.Utility;

namespace NorveLix.Views.MainContent.Search {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(Keyword), "keyword")]
    [QueryProperty(nameof(SearchType), "SearchType")]
    [QueryProperty(nameof(PlaylistIDToAddLectures), "playlistIDToAddLectures")]
    [QueryProperty(nameof(SubTopicSubStateRequirementsArrFilter), "SubTopicSubStateRequirementsArrFilter")]
    public partial class SearchResultPage : ContentPage {
        /// <summary>
        /// Set when a search was allowed to bypass the minimum-length check. Tab switches keep
        /// passing it on until the search button resets it to false.
        /// </summary>
        private bool skipMinLengthValidation;
        private string headerTitle;

        public string Keyword {
            get => SearchKeyword.Text;
            set {
                // The literal text "null" arriving as a query value is ignored, so the search box
                // keeps its current text.
                if (value != "null")
                    SearchKeyword.Text = value;
            }
        }
        
        public string SubTopicSubStateRequirementsArrFilter { get; set; }
        public ObservableCollection<ApiSDK.MyLibrary.SearchFilter> SubTopicSubStateRequirementsArrayFilter {
            get {
                try {
                    // Deserialised again on every read; absent or malformed JSON gives null, which
                    // callers treat the same as no filters.
                    return JsonConvert.DeserializeObject<ObservableCollection<ApiSDK.MyLibrary.SearchFilter>>(SubTopicSubStateRequirementsArrFilter);
                } catch (Exception) {
                    return null;
                }
            }
        }
        
        /// <summary>
        /// Lower-cased names of existing discoverability playlists, filled by
        /// GetDiscoverabilityPlaylsts and checked against HeaderTitle.
        /// </summary>
        public List<string> lstautoUpdatedPlaylist = new List<string>();
        private DiscoverabilityPlaylistViewModel playListViewModel = new DiscoverabilityPlaylistViewModel();
        IDownLoader downLoader = DependencyService.Get<IDownLoader>();

        public int PlaylistIDToAddLectures { get; set; }

        public int SearchType { get; set; }

        public NewLibrary NewLibraryView { get; set; }

        public ObservableCollection<LibraryForSP> DiscoverabilityLectures { get; set; }


        public string HeaderTitle {
            get => headerTitle;
            set {
                headerTitle = value;
                OnPropertyChanged(nameof(HeaderTitle));
            }
        }

        /// <summary>
        /// Per-instance id compared with the static id below. Only the most recently constructed
        /// page reacts to the lectures-loaded message.
        /// </summary>
        string _searchResultsPageUniqueId = Guid.NewGuid().ToString("N");
        private static string _currentSearchResultsPageUniqueId = string.Empty;
        private TabBar _tabBar;
        private System.ComponentModel.PropertyChangedEventHandler _tabBarChangedHandler;

        /// <summary>
        ///     Need this because SHELL doesn't create a new instance of this class every time it's pushed on the navigation stack.
        /// 
        /// This just helps us track what the current instance of this page is in terms of being the "actual" page users are looking at when SHELL assumes the page the user is on when it's really some other, older instance.
        /// </summary>
        public string SearchResultsPageUniqueId {
            get => _searchResultsPageUniqueId;
            set => _searchResultsPageUniqueId = value;
        }

        public SearchResultPage() {
            InitializeComponent();
            // Captures the tab bar once; OnAppearing and OnDisappearing attach and detach the
            // handler so that switching main tabs leaves multi-select mode.
            _tabBar = (Shell.Current.CurrentItem as TabBar)!;
            _tabBarChangedHandler = (o, e) => {
                if (e.PropertyName == nameof(TabBar.CurrentItem)) {
                    DisableMultiSelect();
                }
            };

            // Clearing the box closes the page unless lectures are being added to a playlist. An
            // empty value from null, or from more than one character at once (e.g. "abc" to ""),
            // always counts as a close. Deleting the last single character counts only while the
            // box is unfocused. Deleting it while focused instead hides the keyboard and reruns
            // the search with the length check skipped. Non-empty edits do nothing here.
            SearchKeyword.TextChanged += async (sender, e) => {
                var oldText = e.OldTextValue ?? "";
                var newText = e.NewTextValue;

                if (newText == null || (newText.Length == 0 && oldText.Length != 1) || (newText.Length == 0 && oldText.Length == 1 && !SearchKeyword.IsFocused)) {
                    if (PlaylistIDToAddLectures == 0) await Shell.Current.Navigation.PopAsync();
                } else if (newText.Length == 0) {
                    DependencyService.Get<IKeyboardHelper>().HideKeyboard();
                    SearchKeyword.Unfocus();

                    AddKeywordFIlterAndSearch(false, true);
                }
            };
            
            // Marks this instance as the current one in the static field shared by all instances.
            _currentSearchResultsPageUniqueId = SearchResultsPageUniqueId;
            setUpMessageSubscribers();
            setupMessagePublishers();
        }

        /// <summary>
        ///     Where we listen for messages other classes might send our way!
        /// </summary>
        private void setUpMessageSubscribers() {
            // The id is stored before the text is cleared, so the TextChanged handler sees
            // PlaylistIDToAddLectures set and does not pop the page. Multi-select "Add to
            // Playlist" mode starts only when tab 0 is selected and already has lectures;
            // otherwise the later GetLectures callback turns it on.
            MessagingCenter.Subscribe<PlaylistView, int>(this, Constants.kAddToLectures, (sender, playlistID) => {
                var viewModel = (CatalogTabs.Items[0].Content as NewLibrary)!.BindingContext as LibraryViewModel;

                PlaylistIDToAddLectures = playlistID;
                SearchKeyword.Text = "";
                viewModel!.PlaylistIDToAddLectures = playlistID;
                if (PlaylistIDToAddLectures > 0 && CatalogTabs.SelectedIndex == 0 && viewModel.Lectures != null && viewModel.Lectures.Count > 0) {
                    viewModel.ShowMultiSelectListView(true, "Add to Playlist");
                    MinError.IsVisible = false;
                    viewModel.searchNavigationCB = new LibraryViewModel.SearchNavigationCallBack(() => {
                        GoToMainSearch();
                    });

                    btnAdd.IsVisible = false;
                }
            });

            MessagingCenter.Subscribe<AudioPlayerPageViewModel, bool>(this, "ShowMiniPlayer", (sender, arg) => { miniplayerpl.IsVisible = true; });

            MessagingCenter.Subscribe<MiniPlayerModel>(this, "HideMiniPlayer", (sender) => { miniplayerpl.IsVisible = false; });


            // Show and hide requests from the view models apply only to keyword searches
            // (SearchType 0); other search types keep the bar hidden.
            MessagingCenter.Subscribe<LibraryViewModel>(this, Constants.kShowSearchBar, (sender) => {
                if (SearchType == 0) {
                    SearchKeyword.IsVisible = true;
                    ResultsCount.IsVisible = true;
                    BottomBar.IsVisible = true;
                }
            });

            MessagingCenter.Subscribe<LibraryViewModel>(this, Constants.kHideSearchBar, (sender) => {
                if (SearchType == 0) {
                    SearchKeyword.IsVisible = false;
                    ResultsCount.IsVisible = false;
                    BottomBar.IsVisible = false;
                }
            });

            MessagingCenter.Subscribe<LibraryViewModel>(this, "Topics/Recommended Lectures Loaded", (sender) => {
                // Guards against older reused page instances also loading the playlist state.
                if (_currentSearchResultsPageUniqueId == SearchResultsPageUniqueId) GetDiscoverabilityPlaylsts();
            });
        }

        /// <summary>
        ///     Where we send messages out to other parts of the system...
        /// </summary>
        private void setupMessagePublishers() {
            MessagingCenter.Send(this as ContentPage, "ShouldIShowMiniPlayer", true);
        }

        protected override void OnAppearing() {
            base.OnAppearing();
            // Removing before adding keeps the handler attached exactly once even when Shell shows
            // the same instance again.
            _tabBar.PropertyChanged -= _tabBarChangedHandler;
            _tabBar.PropertyChanged += _tabBarChangedHandler;
            var viewModel = (CatalogTabs.Items[0].Content as NewLibrary)!.BindingContext as LibraryViewModel;
            // SearchType 0 is the keyword layout with search box, counts and bottom bar. Any other
            // type shows the keyword as the page title and hides filtering; type 2 also hides
            // sorting.
            if (SearchType == 0) {
                SearchKeyword.IsVisible = true;
                // The minimum-length error is shown until tab 0 has results.
                if (viewModel.Lectures != null && viewModel.Lectures.Count > 0)
                    MinError.IsVisible = false;
                else
                    MinError.IsVisible = true;
                ResultsCount.IsVisible = true;
                BottomBar.IsVisible = true;
                HeaderTitle = "Search Results";
                btnAdd.IsVisible = false;
            } else {
                HeaderTitle = Keyword;
                SearchKeyword.IsVisible = false;
                MinError.IsVisible = false;
                ResultsCount.IsVisible = false;
                BottomBar.IsVisible = false;
                viewModel.FilterBtnVisible = false;
                if (SearchType == 2) {
                    viewModel.SortbyBtnVisible = false;
                }
            }
        }


        protected override void OnDisappearing() {
            DisableMultiSelect();
            _tabBar.PropertyChanged -= _tabBarChangedHandler;

            // Leaving the page ends add-to-playlist mode on both the page and tab 0's view model,
            // so a later visit starts in normal mode.
            PlaylistIDToAddLectures = 0;
            var viewModel = (CatalogTabs.Items[0].Content as NewLibrary)!.BindingContext as LibraryViewModel;
            viewModel.PlaylistIDToAddLectures = 0;
            viewModel.ShowAddToPlayListPopUp = false;
            MessagingCenter.Send(this, Constants.kDismissDropDowns);
            
            base.OnDisappearing();
        }


        private async void ShowSearchView() {
            await Shell.Current.Navigation.PopAsync(true);
        }

        
        /// <summary>
        /// Picks tab 0's view model when isDefaultSearchLibrary is set, otherwise the selected
        /// tab's. It removes any existing Keyword filters and adds new ones, then fetches. The
        /// non-short-circuit | still lets skipMinLengthValidation force a search. In that case the
        /// keyword filter is added even when Keyword is empty or whitespace.
        /// </summary>
        public void AddKeywordFIlterAndSearch(bool isDefaultSearchLibrary = false, bool skipMinLengthValidation = false) {
            MinError.IsVisible = false;
            if (MinLengthVal.IsValid | skipMinLengthValidation) {
                if (skipMinLengthValidation) {
                    this.skipMinLengthValidation = true;
                }
                LibraryViewModel viewModel = null;
                if (isDefaultSearchLibrary) viewModel = (CatalogTabs.Items[0].Content as NewLibrary)!.BindingContext as LibraryViewModel;
                else viewModel = (CatalogTabs.Items[!CatalogTabs.Items[0].IsSelected ? 1 : 0].Content as NewLibrary)!.BindingContext as LibraryViewModel;

                if ((!string.IsNullOrEmpty(Keyword) && !string.IsNullOrWhiteSpace(Keyword)) | skipMinLengthValidation) {
                    var strKeyword = Keyword;
                    if (viewModel.SearchReq.Filters != null)
                        viewModel.SearchReq.Filters = viewModel.SearchReq.Filters.Where(p => p.FilterType != SearchFields.Keyword).ToObservableCollectionEx();
                    else
                        viewModel.SearchReq.Filters = new ObservableCollection<ApiSDK.MyLibrary.SearchFilter>();


                    var filter = new ApiSDK.MyLibrary.SearchFilter { FilterType = SearchFields.Keyword, Value = strKeyword };

                    // SearchType 3 with sub-filters replaces the plain keyword filter. My Library
                    // gets one Keyword filter of joined values, e.g. values "A" and "B" become
                    // "A&B". Catalog gets each sub-filter added unchanged. Other view types get no
                    // keyword filter.
                    if (SearchType == 3 && SubTopicSubStateRequirementsArrayFilter != null && SubTopicSubStateRequirementsArrayFilter.Count > 0) {
                        if (viewModel.ViewModelType == LibraryViewType.MyLibrary) {
                            var mergedStateTopicFilter = new ApiSDK.MyLibrary.SearchFilter { FilterType = SearchFields.Keyword };
                            var m = new List<string>();
                            foreach (var f in SubTopicSubStateRequirementsArrayFilter) {
                                m.Add(f.Value);
                            }

                            mergedStateTopicFilter.Value = String.Join("&", m);
                            viewModel.SearchReq.Filters.Add(mergedStateTopicFilter);
                        } else if (viewModel.ViewModelType == LibraryViewType.Catalog) {
                            foreach (var f in SubTopicSubStateRequirementsArrayFilter) {
                                viewModel.SearchReq.Filters.Add(f);
                            }
                        }
                    } else {
                        viewModel.SearchReq.Filters.Add(filter);
                    }
                }

                // The default-library path returns before the analytics event, so only tab-driven
                // searches are tracked.
                if (isDefaultSearchLibrary) {
                    GetLectures(viewModel, false);
                    return;
                } else GetLectures(viewModel, !CatalogTabs.Items[0].IsSelected);

                Analytics.TrackEvent("Search_KeywordSearch", new Dictionary<string, string> {{"Search_keyword", Keyword ?? ""}});
            } else {
                MinError.IsVisible = true;
            }
        }

        /// <summary>
        /// Leaves multi-select on every tab that is in edit mode, then hides tab 0's
        /// add-to-playlist popup.
        /// </summary>
        public void DisableMultiSelect() {
            foreach (var tabItem in CatalogTabs.Items) {
                var viewModel = (tabItem.Content as NewLibrary)!.BindingContext as LibraryViewModel;
                if (viewModel.IsTableviewEdited) {
                    viewModel.ShowMultiSelectListView(false, "");
                }
            }

            ((CatalogTabs.Items[0].Content as NewLibrary)!.BindingContext as LibraryViewModel).ShowAddToPlayListPopUp = false;
        }

        private void SfTabView_SelectionChanged(object sender, Syncfusion.XForms.TabView.SelectionChangedEventArgs e) {
            MinError.IsVisible = false;
            // Re-enters add-to-playlist mode when switching back to tab 0 with lectures. It then
            // reruns the search on the newly selected tab, keeping the current skip flag.
            if (MinLengthVal.IsValid || skipMinLengthValidation) {
                var viewModel = (((SfTabView) sender).Items[e.Index].Content as NewLibrary)!.BindingContext as LibraryViewModel;
                DisableMultiSelect();
                if (PlaylistIDToAddLectures > 0 && e.Index == 0 && viewModel.Lectures != null && viewModel.Lectures.Count > 0) {
                    viewModel.PlaylistIDToAddLectures = PlaylistIDToAddLectures;
                    viewModel.ShowMultiSelectListView(true, "Add to Playlist");
                    btnAdd.IsVisible = false;
                }

                AddKeywordFIlterAndSearch(false, skipMinLengthValidation);
            } else {
                MinError.IsVisible = true;
            }


            // The add button is hidden on the tab titled "Catalog", and elsewhere shown only for
            // non-keyword search types.
            if (((SfTabView) sender).Items[e.Index].Title == "Catalog") {
                btnAdd.IsVisible = false;
            } else {
                btnAdd.IsVisible = SearchType != 0;
            }

            // The selected tab's title is bold with the heavy font; every other title uses the
            // medium font.
            foreach (var tabItem in ((SfTabView) sender).Items) {
                if (tabItem.Title == e.Name) {
                    tabItem.TitleFontAttributes = FontAttributes.Bold;
                    tabItem.TitleFontFamily = "AvenirHeavy";
                } else {
                    tabItem.TitleFontAttributes = FontAttributes.None;
                    tabItem.TitleFontFamily = "AvenirMedium";
                }
            }
        }

        private void searchKeyword_SearchButtonPressed(object sender, EventArgs e) {
            MinError.IsVisible = false;
            // An explicit search always requires the minimum length again, clearing any earlier
            // bypass.
            skipMinLengthValidation = false;
            if (MinLengthVal.IsValid) {
                AddKeywordFIlterAndSearch();
            } else {
                MinError.IsVisible = true;
            }
        }

        /// <summary>
        /// Resets paging to page 1 and clears lectures before fetching, so results replace rather
        /// than append. The fetch is queued on the main thread because its callback touches the UI.
        /// </summary>
        public void GetLectures(LibraryViewModel viewModel, bool isCatalog) {
            viewModel.PageNumber = 1;
            viewModel.Lectures = null;
            viewModel.isLoading = false;
            Task.Run(async () => {
                await Device.InvokeOnMainThreadAsync(async () => {
                    await viewModel.FetchLectures(-1, error => {
                        // Scrolls the tab's list back to its first item so new results start at
                        // the top.
                        var newLibrary = (CatalogTabs.Items[isCatalog ? 1 : 0].Content as NewLibrary)!;
                        var catalog = newLibrary.LibraryListView.ItemsSource as ObservableCollection<LibraryForSP>;
                        if (catalog != null && catalog.Count > 0) newLibrary.LibraryListView.ScrollTo(catalog[0], ScrollToPosition.Start, false);

                        // The count comes from TotalCount on the first returned lecture. The
                        // results are kept in DiscoverabilityLectures for the add button. Once the
                        // button reads "Added" or "Removed", it stays disabled.
                        if (viewModel.Lectures != null && viewModel.Lectures.Count > 0 && CatalogTabs.Items[isCatalog ? 1 : 0].IsSelected) {
                            ResultsCount.Text = $"{viewModel.Lectures[0].TotalCount.ToString()} Results for: {Keyword}";
                            DiscoverabilityLectures = viewModel.Lectures;
                            if (btnAdd.Text != "Added" && btnAdd.Text != "Removed") btnAdd.IsEnabled = true;
                        } else {
                            ResultsCount.Text = $"{0} Results for: {Keyword}";
                            btnAdd.IsEnabled = false;
                        }

                        // Same add-to-playlist entry as the message handler. Its callback sends
                        // the user to the Playlists tab after adding.
                        if (PlaylistIDToAddLectures > 0 && CatalogTabs.SelectedIndex == 0 && viewModel.Lectures != null && viewModel.Lectures.Count > 0) {
                            viewModel.PlaylistIDToAddLectures = PlaylistIDToAddLectures;
                            viewModel.ShowMultiSelectListView(true, "Add to Playlist");
                            viewModel.searchNavigationCB = new LibraryViewModel.SearchNavigationCallBack(() => {
                                GoToMainSearch();
                            });

                            btnAdd.IsVisible = false;
                        }
                    });
                });
            });
        }

        private async void SfButton_Clicked(object sender, EventArgs e) {
            await Shell.Current.GoToAsync("..");
        }

        /// <summary>
        /// Builds a discoverability playlist request named after HeaderTitle. It holds the ids of
        /// the current results and LibraryTab's processed filters, tagged with the search type of
        /// the page Shell is presenting. The button's text picks create ("Add") or delete
        /// ("Remove"). Exceptions are logged to analytics rather than surfaced.
        /// </summary>
        async void btnAdd_Clicked(object sender, EventArgs e) {
            await playListViewModel.RunIsBusyTaskAsync(async () => {
                try {
                    var button = (Syncfusion.XForms.Buttons.SfButton) sender;
                    var lectureIds = DiscoverabilityLectures.Select(a => a.LectureId).ToList();
                    var bindingContext = LibraryTab.BindingContext;
                    ApiSDK.MyLibrary.SearchRequest searchReq = new SearchRequest();
                    if (bindingContext != null) {
                        var viewModel = (LibraryViewModel)bindingContext;
                        searchReq = viewModel.SearchReq.ProcessSearchFilters();

                        if ((Shell.Current?.CurrentItem?.CurrentItem as IShellSectionController)?.PresentedPage is SearchResultPage searchResultPage) {
                            if (searchReq != null)
                                searchReq.SearchSelectionType = ((SearchSelectionType) searchResultPage.SearchType);
                        }
                    }
                    // DiscoverabilityLectures is filled only by GetLectures, so the button depends
                    // on an earlier successful fetch.
                    var discoverabilityrequest = new DiscoverabilityRequest {lectureIds = lectureIds.ToArray(), playlistName = HeaderTitle, SearchRequest = searchReq};
                    if (button.Text == "Add") {
                        await AddDiscoverability(discoverabilityrequest);
                    } else if (button.Text == "Remove") {
                        await DeleteDiscoverability(HeaderTitle);
                    }
                } catch (Exception ex) {
                    ex.AnalyticsLogError("Error creating dynamic discoverability playlist");
                }
            });
        }

        async Task<bool> AddDiscoverability(DiscoverabilityRequest discoverabilityRequest) {
            var response = await playListViewModel.AddDiscoverabilityPlaylist(discoverabilityRequest);
            // On success the button is locked as "Added" so the same playlist is not created
            // twice.
            if (response.Success) {
                btnAdd.Text = "Added";
                btnAdd.IsEnabled = false;
            }

            return response.Success;
        }

        /// <summary>
        /// Arriving from a SubGroupPlaylistsPage, the page just below this one on the navigation
        /// stack, means the playlist already exists, so the button becomes "Remove" without a
        /// server call. Otherwise the server's playlist names are fetched and compared with the
        /// lower-cased title.
        /// </summary>
        async void GetDiscoverabilityPlaylsts() {
            var navigationStack = Application.Current.MainPage.Navigation.NavigationStack;
            if (navigationStack.Count >= 2) {
                var newPage = navigationStack[navigationStack.Count-2];
                if (newPage != null && newPage.GetType().Equals(typeof(SubGroupPlaylistsPage))) {
                    btnAdd.Text = "Remove";
                    btnAdd.IsEnabled = true;
                    return;
                }
            }
            
            lstautoUpdatedPlaylist = await playListViewModel.GetDiscoverabilityPlaylists();
            if (lstautoUpdatedPlaylist.Count > 0 && lstautoUpdatedPlaylist.Contains(HeaderTitle.ToLowerInvariant())) {
                btnAdd.Text = "Added";
                btnAdd.IsEnabled = false;
            }
        }

        /// <summary>
        /// On success other pages are told to refresh that playlist's lectures, the button is
        /// locked as "Removed", and the page navigates back one level.
        /// </summary>
        async Task<bool> DeleteDiscoverability(string playlistname) {
            var result = await playListViewModel.RemoveDiscoverablityPlaylist(playlistname);
            if (result) {
                MessagingCenter.Send(this as ContentPage, Constants.kRefreshPlaylistLecturesView, playlistname);
                btnAdd.Text = "Removed";
                btnAdd.IsEnabled = false;
                await Shell.Current.GoToAsync("..");
            }

            return result;
        }

        /// <summary>
        /// Pops to the root before switching tabs, so the search pages are left behind when the
        /// Playlists tab opens.
        /// </summary>
        private async void GoToMainSearch() {
            await Shell.Current.Navigation.PopToRootAsync();
            ((AppShell)Application.Current.MainPage).switchMainTabTo(MainTabBarType.PlaylistsTab);
        }
    }
}
