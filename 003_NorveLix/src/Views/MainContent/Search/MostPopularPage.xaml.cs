/*
 * Shows the most-popular lectures in a Syncfusion tab view, lets the user pick lectures to add to
 * a playlist, and lets the user add or remove a "Most Popular" discoverability playlist through
 * btnAdd. The constructor hooks the Shell tab bar and MessagingCenter. The "lectures loaded" and
 * add-to-playlist messages put the first tab's LibraryViewModel into multi-select mode.
 * OnDisappearing undoes that mode and clears the playlist id. A static id shared by all instances
 * limits the discoverability refresh to the most recently built page.
 */
using ApiSDK.Playlists.Requests;
using NorveLix.Controls;
using NorveLix.Models;
using NorveLix.Utils;
using NorveLix.ViewModels;
using NorveLix.ViewModels.Discoverability;
using NorveLix.Views.MainContent.Playlists;
using NorveLix.Views.MainContent.Search;
using NorveLix.Views.MainContent.Views.Library;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TabView;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static NorveLix.Utils.UtilityExtension;

namespace NorveLix.Views.MainContent.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(PlaylistIDToAddLectures), "playlistIDToAddLectures")]
    public partial class MostPopularPage : ContentPage
    {
        /// <summary>
        /// Filled from the Shell query parameter "playlistIDToAddLectures". A value above zero
        /// enables add-to-playlist mode on the first tab, and zero means no target playlist.
        /// </summary>
        public int PlaylistIDToAddLectures { get; set; }

        //To uniquly identify this page instance
        public string MostPopularPageUniqueId
        {
            get => _mostPopularPageUniqueId;
            set => _mostPopularPageUniqueId = value;
        }
        /// <summary>
        /// Static, so every instance shares it. Each constructor overwrites it with its own id, so
        /// only the newest instance passes the check in the "lectures loaded" handler.
        /// </summary>
        static string _currentmostPopularPageUniqueId = string.Empty;
        public List<string> lstautoUpdatedPlaylist = new List<string>();
        private readonly DiscoverabilityPlaylistViewModel playlistviewModel = new DiscoverabilityPlaylistViewModel();
        /// <summary>
        /// Format "N" gives 32 hex digits without hyphens, and each instance gets a new value.
        /// </summary>
        private string _mostPopularPageUniqueId = Guid.NewGuid().ToString("N");
        private readonly TabBar _tabBar;
        private readonly System.ComponentModel.PropertyChangedEventHandler _tabBarPropertyChanged;

        public MostPopularPage()
        {
            InitializeComponent();
            LibraryTab.OnViewAppeared();
            CatalogTab.OnViewAppeared();

            // Casts whatever item the Shell has current at construction. If that item is not a
            // TabBar, the cast throws.
            _tabBar = (TabBar)Shell.Current.CurrentItem;
            // Switching the bottom tab takes every catalog tab out of multi-select mode.
            _tabBarPropertyChanged = (o, e) =>
            {
                if (e.PropertyName == "CurrentItem")
                {
                    DisableMultiSelect();
                }
            };
            _tabBar.PropertyChanged += _tabBarPropertyChanged;
            _currentmostPopularPageUniqueId = MostPopularPageUniqueId;
            setUpMessageSubscribers();
            setupMessagePublishers();
        }

        private void setUpMessageSubscribers()
        {

            // Height 44 reveals the mini player area and the HideMiniPlayer handler collapses it
            // to 0.
            MessagingCenter.Subscribe<AudioPlayerPageViewModel, bool>(this, "ShowMiniPlayer", (sender, arg) =>
            {
                this.miniplayerpl.HeightRequest = 44;
            });
            MessagingCenter.Subscribe<MiniPlayerModel>(this, "HideMiniPlayer", (sender) =>
            {
                this.miniplayerpl.HeightRequest = 0;
            });
            MessagingCenter.Subscribe<LibraryViewModel>(this, "MostPopular Lectures Loaded", (sender) =>
            {
                // Older instances still on the navigation stack receive this message too, but only
                // the newest one refreshes the button state.
                if (_currentmostPopularPageUniqueId == MostPopularPageUniqueId)
                    GetDiscoverabilityPlaylsts();
                // Runs on every instance, unlike the refresh above.
                setUpAddToPlaylistUI();
            });
            MessagingCenter.Subscribe<Cells.PlaylistView, int>(this, Services.Constants.kAddToLectures, (sender, playlistID) =>
            {
                this.PlaylistIDToAddLectures = playlistID;
                setUpAddToPlaylistUI();
            });
        }
        private void setUpAddToPlaylistUI()
        {
            // Assumes the first tab's content is bound to a LibraryViewModel. Otherwise the
            // as-cast yields null and the next member access throws.
            var lib = CatalogTabs.Items[0].Content.BindingContext as LibraryViewModel;
            // All four conditions must hold. For example, playlist id 12 with no lectures loaded
            // yet does nothing until the "lectures loaded" message calls this again.
            if (PlaylistIDToAddLectures > 0 && CatalogTabs.SelectedIndex == 0 &&
               lib.Lectures != null && lib.Lectures.Count > 0)
            {

                lib.PlaylistIDToAddLectures = PlaylistIDToAddLectures;
                lib.ShowMultiSelectListView(true, "Add to Playlist");
                // When the multi-select flow finishes, the view model calls back here to leave
                // this page for the playlists tab.
                lib.searchNavigationCB = () => { GoToMainSearch(); };
                btnAdd.IsVisible = false;
            }
        }
        private void setupMessagePublishers()
        {
            // Asks listeners whether the mini player should show. The reply arrives through the
            // ShowMiniPlayer subscription above.
            MessagingCenter.Send(this as ContentPage, "ShouldIShowMiniPlayer", true);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Removing before adding keeps the handler attached exactly once. OnDisappearing
            // detaches it, and this re-attaches it when the page returns.
            _tabBar.PropertyChanged -= _tabBarPropertyChanged;
            _tabBar.PropertyChanged += _tabBarPropertyChanged;
            MessagingCenter.Send(this, Services.Constants.kUpdateCreditScore);
            var lib = CatalogTabs.Items[0].Content.BindingContext as LibraryViewModel;
            lib.SortbyBtnVisible = false;
        }
        protected override void OnDisappearing()
        {
            _tabBar.PropertyChanged -= _tabBarPropertyChanged;
            DisableMultiSelect();
            // Clears the id on both the page and the view model, so a later appearance enters add
            // mode only if a new query or message sets it again.
            this.PlaylistIDToAddLectures = 0;
            var lib = CatalogTabs.Items[0].Content.BindingContext as LibraryViewModel;
            lib.PlaylistIDToAddLectures = 0;
            lib.ShowAddToPlayListPopUp = false;
            MessagingCenter.Send(this, Services.Constants.kDismissDropDowns);
            base.OnDisappearing();
        }

        public void DisableMultiSelect()
        {
            // Covers every tab, but only the tabs currently in edit mode are switched off.
            foreach (var tab in CatalogTabs.Items)
            {
                var vm = tab.Content.BindingContext as LibraryViewModel;
                if (vm.IsTableviewEdited)
                    vm.ShowMultiSelectListView(false, "");

            }
            var lib = CatalogTabs.Items[0].Content.BindingContext as LibraryViewModel;
            lib.ShowAddToPlayListPopUp = false;
        }

        private void SfTabView_SelectionChanged(object sender, Syncfusion.XForms.TabView.SelectionChangedEventArgs e)
        {
            var newLibrary = (((SfTabView)sender).Items[e.Index].Content.BindingContext as LibraryViewModel);
            // Clears multi-select on all tabs first. Add mode is then re-enabled only when index 0
            // is selected and a playlist id is set.
            DisableMultiSelect();

            if (PlaylistIDToAddLectures > 0 && e.Index == 0)
            {

                newLibrary.PlaylistIDToAddLectures = PlaylistIDToAddLectures;
                newLibrary.ShowMultiSelectListView(true, "Add to Playlist");

            }

            // The add/remove discoverability button is hidden on the tab titled "Catalog" and
            // shown on any other tab.
            if (((SfTabView)sender).Items[e.Index].Title == "Catalog")
            {
                btnAdd.IsVisible = false;
            }
            else
            {
                btnAdd.IsVisible = true;
            }
            // Only the tab whose title matches the selected name gets the heavy bold font, and all
            // others are reset to medium.
            foreach (var tab in (sender as SfTabView).Items)
            {
                if (tab.Title == e.Name)
                {
                    tab.TitleFontAttributes = FontAttributes.Bold;
                    tab.TitleFontFamily = "AvenirHeavy";
                }
                else
                {
                    tab.TitleFontAttributes = FontAttributes.None;
                    tab.TitleFontFamily = "AvenirMedium";
                }
            }
        }

        private async void SfButton_Clicked(object sender, EventArgs e)
        {
            await Shell.Current.Navigation.PopAsync();
        }

        async void btnAdd_Clicked(System.Object sender, System.EventArgs e)
        {
            // Wraps the work in the view model's busy handling. Any exception from add or remove
            // is logged here and not rethrown.
            await playlistviewModel.RunIsBusyTaskAsync(async () =>
            {
                try
                {
                    var btn = (SfButton)sender;
                    DiscoverabilityRequest discoverabilityRequest = new DiscoverabilityRequest();
                    // Sends an empty lecture list, so the request carries only the playlist name.
                    discoverabilityRequest.lectureIds = new int[] { };
                    discoverabilityRequest.playlistName = "Most Popular";
                    #region Add Discoverability Playlist
                    // The button text serves as the mode. "Add" creates the playlist and "Remove"
                    // deletes it. Any other text, such as "Added" or "Removed", does nothing.
                    if (btn.Text == "Add")
                    {
                        await AddDiscoverability(discoverabilityRequest);
                    }
                    else if (btn.Text == "Remove")
                    {
                        await DeleteDiscoverability(discoverabilityRequest.playlistName);
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    ex.AnalyticsLogError("Error creating dynamic discoverability playlist");
                }
            });
        }

        private async Task<bool> AddDiscoverability(DiscoverabilityRequest discoverabilityRequest)
        {
            var result = await playlistviewModel.AddDiscoverabilityPlaylist(discoverabilityRequest);
            if (result.Success)
            {
                // On success the button is disabled as "Added", so the playlist cannot be added
                // twice.
                btnAdd.Text = "Added";
                btnAdd.IsEnabled = false;
            }
            return result.Success;
        }

        private async void GetDiscoverabilityPlaylsts()
        {
            // If the page below this one is SubGroupPlaylistsPage, the user came from an existing
            // playlist, so the button offers Remove and skips the server query.
            var newList = Application.Current.MainPage.Navigation.NavigationStack;
            if (newList.Count >= 2)
            {
                // With three pages on the stack, index 1 is the page directly beneath the current
                // one.
                Page navToPage = newList[newList.Count - 2];
                if (navToPage != null && navToPage.GetType().Equals(typeof(SubGroupPlaylistsPage)))
                {
                    btnAdd.Text = "Remove";
                    btnAdd.IsEnabled = true;
                    return;
                }
            }
            lstautoUpdatedPlaylist = await playlistviewModel.GetDiscoverabilityPlaylists();
            // Uses an exact string match against the lowercase name, so an entry stored with
            // different casing would not be found.
            if (lstautoUpdatedPlaylist.Count > 0 && lstautoUpdatedPlaylist.Contains("most popular".ToLower()))
            {
                btnAdd.Text = "Added";
                btnAdd.IsEnabled = false;
            }
        }

        private async Task<bool> DeleteDiscoverability(string playlistname)
        {
            var result = await playlistviewModel.RemoveDiscoverablityPlaylist(playlistname);
            if (result)
            {
                // Tells other views to refresh for the removed playlist, disables the button, then
                // navigates back one level.
                MessagingCenter.Send(this as ContentPage, Services.Constants.kRefreshPlaylistLecturesView, playlistname);
                btnAdd.Text = "Removed";
                btnAdd.IsEnabled = false;
                await Shell.Current.GoToAsync("..");
            }
            return result;
        }

        async void GoToMainSearch()
        {
            // Pops to the root of the stack first, then switches the main tab bar to the playlists
            // tab.
            await Shell.Current.Navigation.PopToRootAsync();
            (Application.Current.MainPage as AppShell).switchMainTabTo(MainTabBarType.PlaylistsTab);
        }
    }
}
