/*
 * A Shell page that shows a tabbed lecture catalog and a button for adding or removing the "Ready
 * For Testing" discoverability playlist. The constructor wires MessagingCenter subscriptions.
 * Those messages toggle the mini player, set the button's state, and put the first tab's
 * LibraryViewModel into add-to-playlist multi-select mode. OnAppearing attaches a tab-bar change
 * handler and OnDisappearing detaches it, leaves multi-select and clears the playlist ID. The
 * button's Text doubles as its state: "Add" triggers a create request, "Remove" triggers a delete,
 * and the "Added"/"Removed" states come with the button disabled.
 */
using ApiSDK.Playlists.Requests;
using ApiSDK.Playlists.Responses;
using NorveLix.Fonts;
using NorveLix.Interfaces;
using NorveLix.Services;
using NorveLix.Utils;
using NorveLix.ViewModels;
using NorveLix.ViewModels.Discoverability;
using NorveLix.Views.Cells;
using NorveLix.Views.MainContent.Library;
using NorveLix.Views.MainContent.Views.Library;
using System;
using System.Collections.Generic;
using System.Linq;
using NorveLix.Models;
using System.Threading.Tasks;
using NorveLix.Views.MainContent.Playlists;
using System.Collections.ObjectModel;      
using NorveLix.Views.Custom_Views;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(Keyword), "keyword")]
    [QueryProperty(nameof(PlaylistIDToAddLectures), "playlistIDToAddLectures")]
    public partial class ReadyForTestingPage : ContentPage
    {
        public List<string> lstautoUpdatedPlaylist = new List<string>();
        DiscoverabilityPlaylistViewModel playlistviewModel = new DiscoverabilityPlaylistViewModel();
        /// <summary>
        /// Shared across all instances and overwritten by each constructor, so it always holds the
        /// ID of the most recently constructed page.
        /// </summary>
        static string _currentReadyForTestingPageUniqueId = string.Empty;
        /// <summary>
        /// Per-instance identifier in "N" format (32 hex digits, no hyphens), compared against the
        /// static field above.
        /// </summary>
        string _readyForTestingPageUniqueId = Guid.NewGuid().ToString("N");
        IDownLoader downLoader = DependencyService.Get<IDownLoader>();
        bool skipMinLengthValidation = false;
        TabBar _tabBar;
        System.ComponentModel.PropertyChangedEventHandler _tabBarPropertyChanged;

        public string Keyword { get; set; }
        public int PlaylistIDToAddLectures { get; set; }
        public NewLibrary NewLibraryView { get; set; }
        public ReadyForTestingPage()
        {
            InitializeComponent();
            CatalogTab.OnViewAppeared();
            _tabBar = Shell.Current.CurrentItem as TabBar;
            // Stored in a field so OnDisappearing can remove the exact delegate OnAppearing added;
            // a fresh lambda would not match and could not be unsubscribed.
            _tabBarPropertyChanged = (o, e) =>
            {
                if (e.PropertyName == "CurrentItem")
                {
                    this.DisableMultiSelect();
                }
            };

            // Marks this instance as the newest page, so only it reacts to the lectures-loaded
            // message with a playlist lookup.
            _currentReadyForTestingPageUniqueId = ReadyForTestingPageUniqueId;
            setUpMessageSubscribers();
            setupMessagePublishers();
        }

        public string ReadyForTestingPageUniqueId
        {
            get
            {
                return _readyForTestingPageUniqueId;
            }
            set
            {
                _readyForTestingPageUniqueId = value;
            }
        }
        #region Notifications

        private void setUpMessageSubscribers()
        {
            //mini audio player related
            MessagingCenter.Subscribe<AudioPlayerPageViewModel, bool>(this, "ShowMiniPlayer", (sender, arg) =>
            {
                miniplayerpl.IsVisible = true;
            });

            MessagingCenter.Subscribe<MiniPlayerModel>(this, "HideMiniPlayer", (sender) =>
            {

                miniplayerpl.IsVisible = false;
            });

            MessagingCenter.Subscribe<LibraryViewModel>(this, "ReadyForTesting Lectures Loaded", (sender) =>
            {
                // Older instances still on the navigation stack skip the discoverability lookup,
                // but every instance still re-evaluates the add-to-playlist UI below.
                if(_currentReadyForTestingPageUniqueId == ReadyForTestingPageUniqueId)
                {
                    GetDiscoverabilityPlaylsts();
                }
                
                setUpAddToPlaylistUI();
            });

            // A PlaylistView can push a positive playlist ID at any time, switching this page into
            // add-to-playlist mode without re-navigating.
            MessagingCenter.Subscribe<PlaylistView, int>(this, Constants.kAddToLectures, (sender, playlistID) =>
            {
                PlaylistIDToAddLectures = playlistID;
                setUpAddToPlaylistUI();
            });

        }

        /// <summary>
        /// Three conditions must all hold: a positive playlist ID, the first tab selected, and a
        /// non-empty lecture list. For example, ID 12 with SelectedIndex 1 leaves the UI unchanged.
        /// When they hold, the first tab's view model enters multi-select and the add button is
        /// hidden.
        /// </summary>
        private void setUpAddToPlaylistUI()
        {
            var libraryViewModel = CatalogTabs.Items[0].Content.BindingContext as LibraryViewModel;
            if (PlaylistIDToAddLectures > 0 && CatalogTabs.SelectedIndex == 0)
            {
                if (libraryViewModel.Lectures != null && libraryViewModel.Lectures.Count > 0)
                {
                    libraryViewModel.PlaylistIDToAddLectures = PlaylistIDToAddLectures;
                    libraryViewModel.ShowMultiSelectListView(true, "Add to Playlist");
                    // Gives the view model a way back to the playlists tab once lectures are
                    // added.
                    libraryViewModel.searchNavigationCB = () => GoToMainSearch();

                    btnAdd.IsVisible = false;
                }
            }
            
        }
        private void setupMessagePublishers()
        {
            //Ask to see if mini player should be visible on this page
            MessagingCenter.Send<ContentPage, bool>(this, "ShouldIShowMiniPlayer", true);
        }

        #endregion


        protected override void OnAppearing()
        {
            base.OnAppearing();
            _tabBar.PropertyChanged += _tabBarPropertyChanged;
            // Sent on every appearance, not only the first.
            MessagingCenter.Send(this, Constants.kUpdateCreditScore);
        }
        protected override void OnDisappearing()
        {
            _tabBar.PropertyChanged -= _tabBarPropertyChanged;
            // Runs before the view model reset so any open multi-select list is closed while this
            // page still owns it.
            DisableMultiSelect();
            PlaylistIDToAddLectures = 0;
            // Reset it in the LibraryViewModel, this is needed for Add To Lectures
            var libraryViewModel = CatalogTabs.Items[0].Content.BindingContext as LibraryViewModel;
            libraryViewModel.PlaylistIDToAddLectures = 0;
            libraryViewModel.ShowAddToPlayListPopUp = false;

            MessagingCenter.Send(this, Constants.kDismissDropDowns);
            base.OnDisappearing();
        }
        /// <summary>
        /// Only tabs whose view model reports IsTableviewEdited are taken out of multi-select. The
        /// add-to-playlist popup flag is cleared on the first tab alone.
        /// </summary>
        public void DisableMultiSelect()
        {
            foreach (SfTabItem item in CatalogTabs.Items)
            {
                var vm = item.Content.BindingContext as LibraryViewModel;
                if (vm.IsTableviewEdited)
                {
                    vm.ShowMultiSelectListView(false, string.Empty);
                }
            }
            var libraryViewModel = CatalogTabs.Items[0].Content.BindingContext as LibraryViewModel;
            libraryViewModel.ShowAddToPlayListPopUp = false;
        }

        async void SfButton_Clicked(System.Object sender, System.EventArgs e)
        {
            await Shell.Current.Navigation.PopAsync(animated: true);
        }

        private async void btnAdd_Clicked(object sender, EventArgs e)
        {
            // Any exception from the request is caught and logged inside the busy wrapper, so the
            // click handler itself does not rethrow.
            await playlistviewModel.RunIsBusyTaskAsync(async () => {
                try
                {
                    var btn = (Syncfusion.XForms.Buttons.SfButton)sender;

                    // The request sends an empty lecture ID array; only the fixed playlist name
                    // identifies what to create.
                    DiscoverabilityRequest request = new DiscoverabilityRequest()
                    {
                        lectureIds = new int[] { },
                        playlistName = "Ready For Testing"
                    };
                    // Other button texts such as "Added" or "Removed" fall through both branches
                    // and send nothing.
                    if (btn.Text == "Add")
                    {
                        var result = await AddDiscoverability(request);
                    }
                    else if (btn.Text == "Remove")
                    {
                        var result = await DeleteDiscoverability("Ready For Testing");
                    }
                }
                catch (Exception ex)
                {
                    ex.AnalyticsLogError("Error creating dynamic discoverability playlist");
                }               
                });
        }

        /// <summary>
        /// On success the button switches to "Added" and is disabled, so a second add cannot be
        /// sent. The Success flag is returned unchanged.
        /// </summary>
        async Task<bool> AddDiscoverability(DiscoverabilityRequest discoverabilityRequest)
        {
                PlaylistResult playlistResult = await playlistviewModel.AddDiscoverabilityPlaylist(discoverabilityRequest);

                if (playlistResult.Success)
                {
                    btnAdd.Text = "Added";
                    btnAdd.IsEnabled = false;
                }
                return playlistResult.Success;
        }

        async void GetDiscoverabilityPlaylsts()
        {
                // When the user is inside the group playlist, need to grab the menu item and update this state
                IReadOnlyList<Page> navigationStack = Application.Current.MainPage.Navigation.NavigationStack;
                // The page directly below this one is at Count - 2. For a stack [root,
                // SubGroupPlaylistsPage, this page] that is index 1. In that case the button
                // offers removal and the server lookup is skipped.
                if (navigationStack.Count >= 2)
                {
                    Page parentPage = navigationStack[navigationStack.Count - 2];
                    if (parentPage != null && parentPage.GetType().Equals(typeof(SubGroupPlaylistsPage)))
                    {
                        btnAdd.Text = "Remove";
                        btnAdd.IsEnabled = true;
                        return;
                    }
                }

                // This has to work only when the user visits the Ready for Testing Playlist Page
                var autoUpdatedPlaylst = await playlistviewModel.GetDiscoverabilityPlaylists();
                lstautoUpdatedPlaylist = autoUpdatedPlaylst;
                // The server list is matched against the lowercase name "ready for testing", so
                // only entries stored exactly in lowercase count as already added.
                if (lstautoUpdatedPlaylist.Count > 0 && lstautoUpdatedPlaylist.Contains("Ready For Testing".ToLowerInvariant()))
                {
                    btnAdd.Text = "Added";
                    btnAdd.IsEnabled = false;
                }
        }

        /// <summary>
        /// On success, listeners are told to refresh that playlist's lectures. The button is set to
        /// "Removed" and disabled, and Shell navigates one level back with "..".
        /// </summary>
        async Task<bool> DeleteDiscoverability(string playlistname)
        {
            bool _deleted = await playlistviewModel.RemoveDiscoverablityPlaylist(playlistname);
            if(_deleted)
            {
                MessagingCenter.Send<ContentPage, string>(this, Constants.kRefreshPlaylistLecturesView, playlistname);
                btnAdd.Text = "Removed";
                btnAdd.IsEnabled = false;
                await Shell.Current.GoToAsync("..");
            }
            return _deleted;
        }
        private async void GoToMainSearch()
        {
            // Pops the whole navigation stack first, then switches the root AppShell to the
            // playlists tab, so the tab change happens on the root page.
            await Shell.Current.Navigation.PopToRootAsync();
            AppShell mps = (AppShell)Application.Current.MainPage;
            mps.switchMainTabTo(MainTabBarType.PlaylistsTab);
        }
    }
}
