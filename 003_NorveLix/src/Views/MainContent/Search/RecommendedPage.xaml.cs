/*
 * Shows recommended interests and opens search results for the tapped interest. The page binds to
 * its view model and passes the page's appear and disappear events on to it. A playlist ID, taken
 * from the Shell query or from a PlaylistView message, is added to the search navigation when it
 * is set.
 */
using System;
using NorveLix.Models;
using NorveLix.Services;
using NorveLix.ViewModels.Search;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(PlaylistIDToAddLectures), "playlistIDToAddLectures")]
    public partial class RecommendedPage : ContentPage
    {
        /// <summary>
        /// Filled from the "playlistIDToAddLectures" query or by the message below; only values
        /// above zero change where a tap navigates.
        /// </summary>
        public int PlaylistIDToAddLectures { get; set; }
        internal RecommendedForYouViewModel ViewModel { get; set; } = new RecommendedForYouViewModel();

        public RecommendedPage()
        {
            InitializeComponent();
            BindingContext = ViewModel;
            MessagingCenter.Subscribe<Cells.PlaylistView, int>(this, Constants.kAddToLectures, (sender, playlistID) =>
            {
                PlaylistIDToAddLectures = playlistID;
            });
        }

        async void EditMyInterests_ButtonClicked(object sender, EventArgs e)
        {
            // A static flag in Constants blocks a second tap while the first GoToAsync is still
            // awaited, and it is cleared after that navigation finishes.
            if (Constants.PlayAllDoubleTapMain)
                return;

            Constants.PlayAllDoubleTapMain = true;

            await Shell.Current.GoToAsync("MyInterestsPage");
            Constants.PlayAllDoubleTapMain = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.OnViewAppear();
        }

        protected override void OnDisappearing()
        {
            ViewModel.OnViewDisappear();
            base.OnDisappearing();
        }

        async void listInterestView_SelectionChanged(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                var data = e.ItemData as MyInterests;
                if (PlaylistIDToAddLectures > 0)
                {
                    // With ID 7, the query ends "&playlistIDToAddLectures=7&SearchType=…". The
                    // escaped name keeps spaces or ampersands from splitting the query, and a null
                    // name becomes an empty keyword.
                    await Shell.Current.GoToAsync($"SearchResultsPage?keyword={Uri.EscapeDataString(data.Name ?? "")}&playlistIDToAddLectures={PlaylistIDToAddLectures}&SearchType={(int)SearchType.Recommended}");
                    return;
                }

                await Shell.Current.GoToAsync($"SearchResultsPage?keyword={Uri.EscapeDataString(data.Name ?? "")}&SearchType={(int)SearchType.Recommended}");

                // The analytics event is reached only on the path without a playlist ID.
                Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Search_Discover_Recommended", new System.Collections.Generic.Dictionary<string, string> { { "Interests", data.Name != null ? data.Name : "" } });
            }
            catch (Exception)
            {
            }
        }
    }
}
