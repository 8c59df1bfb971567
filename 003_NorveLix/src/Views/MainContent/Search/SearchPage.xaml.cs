/*
 * Code-behind for a Xamarin.Forms search page that runs keyword searches by navigating to a
 * results route and opens four discover pages (recommended, most popular, topics,
 * ready-for-testing). MessagingCenter subscriptions registered in the constructor keep a target
 * playlist ID, which is passed to each search and discover page. They also resize the mini player
 * and jump to the ready-for-testing route. The discover handlers share a static flag in Constants
 * to ignore further taps while a push is awaited. Focus and back taps switch bindable layout
 * properties that reposition the search view in its grid.
 */
using NorveLix.Behaviors;
using NorveLix.Models;
using NorveLix.Services;
using NorveLix.ViewModels;
using NorveLix.Views.Cells;
using NorveLix.Views.Custom_Views;
using NorveLix.Views.MainContent.Playlists;
using NorveLix.Views.MainContent.Views;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : ContentPage
    {
        /// <summary>
        /// Playlist to add lectures to; set from a PlaylistView message and reset to 0 by a
        /// PlayListsPage message. Zero means no target playlist.
        /// </summary>
        public int playlistIDToAddLectures { get; set; }
        /// <summary>
        /// Raises PropertyChanged with its own name so bindings see the new column; 0 by default, 1
        /// while search is focused.
        /// </summary>
        public int IsSearchViewGridColumnCell
        {
            get => isSearchViewGridColumnCell;
            set
            {
                isSearchViewGridColumnCell = value;
                OnPropertyChanged("IsSearchViewGridColumnCell");
            }
        }

        public bool IsSelectionImgBtnVisible
        {
            get => isSelectionImgBtnVisible;
            set
            {
                isSelectionImgBtnVisible = value;
                OnPropertyChanged("IsSelectionImgBtnVisible");
            }
        }
        private int isSearchViewGridColumnCell;
        private bool isSelectionImgBtnVisible;
        /// <summary>
        /// Paired with the column: starts at 2 and drops to 1 on focus, so the cell keeps within
        /// the grid after shifting to column 1.
        /// </summary>
        public int IsSearchViewGridColumnSpanCell
        {
            get => isSearchViewGridColumnSpanCell;
            set
            {
                isSearchViewGridColumnSpanCell = value;
                OnPropertyChanged("IsSearchViewGridColumnSpanCell");
            }
        }
        int isSearchViewGridColumnSpanCell = 2;

        /// <summary>
        /// Subscriptions are registered once here rather than on each appearance; setUpPublishers
        /// then announces that the mini player should be shown.
        /// </summary>
        public SearchPage()
        {
            InitializeComponent();
            setUpSubscribers();
            setUpPublishers(); 
            setUpMessageSubscribers(); 
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            HeaderView.updateCreditScore();
        }
        private void setUpMessageSubscribers()
        {
            // The message payload is the playlist ID, stored so later searches and discover pages
            // carry it.
            MessagingCenter.Subscribe<PlaylistView, int>(this, Constants.kAddToLectures, (sender, playlistID) =>
            {
                playlistIDToAddLectures = playlistID;
            });
            MessagingCenter.Subscribe<PlayListsPage>(this, "Reset add lectures to playlist", (sender) =>
            {
                playlistIDToAddLectures = 0;
            });
            // Pops to root without animation first, so the ready-for-testing route is reached from
            // the base of the stack.
            MessagingCenter.Subscribe<TrackerViewModel>(this, "kReadyForTestingView", async (sender) =>
            {
                await Shell.Current.Navigation.PopToRootAsync(false);
                await Shell.Current.GoToAsync((ShellNavigationState)"ReadyForTesting");
            });
        }
        async void searchKeyword_SearchButtonPressed(object sender, EventArgs e)
        {
            // Cleared before checking validity so an old error doesn't linger once the text
            // passes.
            MinError.IsVisible = false;
            if (MinLengthVal.IsValid)
            {
                // The query is read before the bar is cleared, then escaped so characters like
                // spaces or & stay inside the keyword value, e.g. "a&b" is sent as "a%26b".
                var query = ((SearchBar)sender).Text;
                ((SearchBar)sender).Text = "";
                // Only a positive ID adds the playlist parameter; 0 sends a plain keyword search,
                // both with SearchType 0.
                if(playlistIDToAddLectures > 0)
                    await Shell.Current.GoToAsync($"SearchResultsPage?keyword={Uri.EscapeDataString(query)}&playlistIDToAddLectures={playlistIDToAddLectures}&SearchType={0}");
                else
                    await Shell.Current.GoToAsync($"SearchResultsPage?keyword={Uri.EscapeDataString(query)}&SearchType={0}");
            }
            else
            {
                MinError.IsVisible = true;
            }
        }

        private void setUpPublishers()
        {
            MessagingCenter.Send<ContentPage,bool>(this, "ShouldIShowMiniPlayer", true);
        }

        private void setUpSubscribers()
        {
            MessagingCenter.Subscribe<AudioPlayerPageViewModel, bool>(this, "ShowMiniPlayer", (sender, arg) =>
            {
                // Height 44 reveals the mini player area; the HideMiniPlayer message collapses it
                // to 0.
                miniplayersrch.HeightRequest = 44;
            });
            MessagingCenter.Subscribe<MiniPlayerModel>(this, "HideMiniPlayer", (sender) =>
            {
                miniplayersrch.HeightRequest = 0;
            });
        }

        async void Recommended_ButtonClicked(System.Object sender, System.EventArgs e)
        {
            // Shared guard: if any discover handler is mid-push, this tap is dropped; the flag is
            // cleared only after the push has been awaited.
            if (NorveLix.Services.Constants.PlayAllDoubleTapMain)
                return;
            NorveLix.Services.Constants.PlayAllDoubleTapMain = true;
            await Shell.Current.Navigation.PushAsync(new RecommendedPage
            {
                PlaylistIDToAddLectures = playlistIDToAddLectures
            });
            NorveLix.Services.Constants.PlayAllDoubleTapMain = false;
        }

        async void MostPopular_Clicked(System.Object sender, System.EventArgs e)
        {
            if (NorveLix.Services.Constants.PlayAllDoubleTapMain)
                return;
            NorveLix.Services.Constants.PlayAllDoubleTapMain = true;
            await Shell.Current.Navigation.PushAsync(new MostPopularPage
            {
                PlaylistIDToAddLectures = playlistIDToAddLectures
            });
            // Logged only after the page has been pushed.
            Analytics.TrackEvent("Search_Discover_MostPopular");
            NorveLix.Services.Constants.PlayAllDoubleTapMain = false;
        }
        async void Topics_ButtonClicked(System.Object sender, System.EventArgs e)
        {
            if (NorveLix.Services.Constants.PlayAllDoubleTapMain)
                return;
            NorveLix.Services.Constants.PlayAllDoubleTapMain = true;
            await Shell.Current.Navigation.PushAsync(new SearchPageTopics
            {
                playlistIDToAddLectures = playlistIDToAddLectures
            });
            NorveLix.Services.Constants.PlayAllDoubleTapMain = false;
        }
        async void ReadyForTesting_Clicked(System.Object sender, System.EventArgs e)
        {
            if (NorveLix.Services.Constants.PlayAllDoubleTapMain)
                return;
            NorveLix.Services.Constants.PlayAllDoubleTapMain = true;
            await Shell.Current.Navigation.PushAsync(new ReadyForTestingPage
            {
                PlaylistIDToAddLectures = playlistIDToAddLectures
            });
            Analytics.TrackEvent("Search_Discover_ReadyForTest");
            NorveLix.Services.Constants.PlayAllDoubleTapMain = false;
        }
        /// <summary>
        /// Shows the selection image button and moves the search view to column 1 with span 1.
        /// </summary>
        public void OnSearchFocused(object sender, EventArgs e)
        {
            IsSelectionImgBtnVisible = true;
            IsSearchViewGridColumnCell = 1;
            IsSearchViewGridColumnSpanCell = 1;
        }

        public void OnSearchUnFocused(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Undoes OnSearchFocused: hides the button and restores column 0 with span 2.
        /// </summary>
        private void BackTapped(object sender, EventArgs args)
        {
            IsSelectionImgBtnVisible = false;
            IsSearchViewGridColumnCell = 0;
            IsSearchViewGridColumnSpanCell = 2;
        }
    }
}
