/*
 * Shows the user's playlists in a list view and keeps them in a chosen sort order.
 * updateListItemSource stores the incoming PlaylistGroup as BindingContext and reapplies the
 * current sort. sortPlaylists reorders the group's myPlayListGroup, rebinds listView and updates
 * the sort label. Picking a sort opens an action sheet through the loading page service, and its
 * selection event feeds back into the same sort path. "Last Played" order comes from a remote call
 * whose results are matched to local playlists by ID. Creating a playlist only broadcasts the
 * entered name, and tapping an item hands it to ParentPage for navigation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ApiSDK;
using ApiSDK.Playlists.Models;
using ApiSDK.Playlists.Responses;
using NorveLix.Interfaces;
using NorveLix.Services;
using NorveLix.Utils;
using NorveLix.Views.ActionSheet;
using NorveLix.Views.MainContent.Playlists;
using NorveLix.Views.MainContent.Views.Playlists;
using Syncfusion.ListView.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace NorveLix.Views.MainContent.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPlayLists : ContentView
    {
        /// <summary>
        /// One sheet instance is reused for every opening, so its SortByModelList carries the last
        /// selection state from one opening to the next.
        /// </summary>
        private SortByActionSheet SortByActionSheet = new SortByActionSheet();
        /// <summary>
        /// Sort applied whenever a new group is bound; every pick from the sheet overwrites it,
        /// including "Cancel".
        /// </summary>
        string selectedSortType = "Last Updated";
        AlertWithTextPage AlertWithTextPage = new AlertWithTextPage();

        public MyPlayLists()
        {
            InitializeComponent();
            // Row height is 120 on iOS and 130 on Android; other platforms keep the list view's
            // default.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                listView.ItemSize = 120;
            }
            else if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                listView.ItemSize = 130;
            }

            SortByActionSheet.SortByModelList = Utility.Instance().PlaylistSortModels;

        }

        /// <summary>
        /// PlaylistTapped calls this directly, so it must be set before any item can be tapped.
        /// </summary>
        public PlayListsPage ParentPage { get; set; }

        void ShowSortOptions(System.Object sender, System.EventArgs args)
        {
            DependencyService.Get<ILodingPageService>().ShowLoadingPage(SortByActionSheet);

            // Removing before adding keeps a single subscription, so reopening the sheet does not
            // run OnSortTypeSelected more than once per pick.
            SortByActionSheet.OnSelectCardItem -= OnSortTypeSelected;
            SortByActionSheet.OnSelectCardItem += OnSortTypeSelected;
        }

        void OnSortTypeSelected(object s, MySortByEventArgs e)
        {
            selectedSortType = e.Type;
            sortPlaylists(selectedSortType);
            DependencyService.Get<ILodingPageService>().HideLoadingPage();
            // Only a real choice replaces the sheet's models with the result it returned, so
            // cancelling keeps the previous selection state.
            if (e.Type != "Cancel")
            {
                SortByActionSheet.SortByModelList = e.Result as ObservableCollection<Models.SortByModel>;
            }
        }

        /// <summary>
        /// Each ordering case builds a new sorted List, writes it back into the group and rebinds
        /// listView to it, so the view and the group hold the same order. "Cancel" and unknown
        /// types leave both the list and the label unchanged.
        /// </summary>
        void sortPlaylists(string SortType)
        {
            // With no PlaylistGroup bound, the cast yields null, and the resulting exception is
            // caught and logged below.
            PlaylistGroup myPlaylistGroup = this.BindingContext as PlaylistGroup;
            List<PlayList> list = new List<PlayList>();
            try
            {
                switch (SortType)
                {
                    case "Newest To Oldest":
                        list = myPlaylistGroup.myPlayListGroup.OrderByDescending(i => i.createdDate).ToList();
                        myPlaylistGroup.myPlayListGroup = list;
                        listView.ItemsSource = myPlaylistGroup.myPlayListGroup;
                        SortLbl.Text = $"Sort by: {SortType}";
                        break;
                    case "Oldest To Newest":
                        list = myPlaylistGroup.myPlayListGroup.OrderBy(i => i.createdDate).ToList();
                        myPlaylistGroup.myPlayListGroup = list;
                        listView.ItemsSource = myPlaylistGroup.myPlayListGroup;
                        SortLbl.Text = $"Sort by: {SortType}";
                        break;
                    case "Last Played":
                        // This call is async and not awaited, so sortPlaylists returns before the
                        // new order and label are applied.
                        sortPlaylistsByLastPlayed("User Playlist Group", myPlaylistGroup);
                        break;
                    case "Last Updated":
                        list = myPlaylistGroup.myPlayListGroup.OrderByDescending(i => i.lastUpdatedDate).ToList();
                        myPlaylistGroup.myPlayListGroup = list;
                        listView.ItemsSource = myPlaylistGroup.myPlayListGroup;
                        SortLbl.Text = $"Sort by: {SortType}";
                        break;
                    case "Duration (Longest to Shortest)":
                        list = myPlaylistGroup.myPlayListGroup.OrderByDescending(i => i.playlistDurationSeconds).ToList();
                        myPlaylistGroup.myPlayListGroup = list;
                        listView.ItemsSource = myPlaylistGroup.myPlayListGroup;
                        SortLbl.Text = $"Sort by: {SortType}";
                        break;
                    case "Duratiion (Shortest to Longest)":
                        list = myPlaylistGroup.myPlayListGroup.OrderBy(i => i.playlistDurationSeconds).ToList();
                        myPlaylistGroup.myPlayListGroup = list;
                        listView.ItemsSource = myPlaylistGroup.myPlayListGroup;
                        SortLbl.Text = $"Sort by: {SortType}";
                        break;
                    case "Course Name (A-Z)":
                        list = myPlaylistGroup.myPlayListGroup.OrderBy(i => i.PlayListNameWithOutHTML).ToList();
                        myPlaylistGroup.myPlayListGroup = list;
                        listView.ItemsSource = myPlaylistGroup.myPlayListGroup;
                        SortLbl.Text = $"Sort by: {SortType}";
                        break;
                    case "Course Name (Z-A)":
                        list = myPlaylistGroup.myPlayListGroup.OrderByDescending(i => i.PlayListNameWithOutHTML).ToList();
                        myPlaylistGroup.myPlayListGroup = list;
                        listView.ItemsSource = myPlaylistGroup.myPlayListGroup;
                        SortLbl.Text = $"Sort by: {SortType}";
                        break;
                    case "Cancel":
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                // Errors are only logged, so the list keeps its earlier order.
                e.AnalyticsLogError("error sorting myplaylists group");
            }
        }

        private async void sortPlaylistsByLastPlayed(string pltype, PlaylistGroup myPlaylistGroup)
        {
            // The overlay covers the network call and is hidden on both the failure path and the
            // success path.
            await Utility.ShowLoadingPage();

            List<PlaylistSortByLastPlayed> sortedList = new List<PlaylistSortByLastPlayed>();
            try
            {
                sortedList = await App.ServiceProvider.GetService<IMobileApi>().GetPlaylistsSortedByLastPlayed(pltype);
            }
            catch (Exception e)
            {
                e.AnalyticsLogError("Error while fetching sorted list of playlists by last played");
                await Utility.HideLoadingPage();
                // After a failed fetch the group and the view stay as they were.
                return;
            }

            List<PlayList> sortedPLgroup = new List<PlayList>();

            List<PlayList> myPLgroup = myPlaylistGroup.myPlayListGroup;

            // Rebuilds the list in server order, taking the first local playlist with each ID. For
            // example, server IDs 7, 3, 9 with local playlists 3 and 7 give 7, 3: ID 9 is skipped,
            // and any local playlist the server did not return is dropped.
            for (int i = 0; i < sortedList.Count; i++)
            {
                int playlistId = sortedList[i].PlaylistId;
                var list = myPLgroup.Where(o => o.playListID == playlistId).ToList();
                if ((list != null) && (list.Count > 0))
                {
                    sortedPLgroup.Add(list[0]);
                }
            }

            // Overwrites the group's list, so dropped playlists stay hidden until a new group is
            // bound.
            myPlaylistGroup.myPlayListGroup = sortedPLgroup;
            listView.ItemsSource = myPlaylistGroup.myPlayListGroup;

            SortLbl.Text = $"Sort by: {"Last Played"}";

            await Utility.HideLoadingPage();
        }

        async void CreateNewPlaylistTapped(System.Object sender, System.EventArgs args)
        {
            // The callback acts only on OK with a non-empty name; a name made only of spaces still
            // passes IsNullOrEmpty.
            await AlertWithTextPage.ShowTextAlertPage("Create Playlist", "Enter playlist name", async (name, rType) =>
            {
                if (rType == TextAlertEnum.OK)
                {
                    if (!string.IsNullOrEmpty(name))
                    {
                        // The playlist is created by whichever subscriber listens for
                        // kCreatePLaylist with this sender type.
                        MessagingCenter.Send<MyPlayLists, string>(this, Constants.kCreatePLaylist, name);
                    }
                }
            });
        }

        void PlaylistTapped(System.Object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // If ItemData is not a PlayList, the cast gives null and that null is passed on.
            PlayList item = e.ItemData as PlayList;
            ParentPage.navigateToPlaylistLecturesPage(item, false);
        }


        public void updateListItemSource(PlaylistGroup myPlaylistGroup)
        {
            this.BindingContext = myPlaylistGroup;
            // Reapplies the last chosen sort so refreshed data keeps the user's order. After
            // "Cancel", the data stays in the order it arrived.
            sortPlaylists(selectedSortType);
        }
    }
}
