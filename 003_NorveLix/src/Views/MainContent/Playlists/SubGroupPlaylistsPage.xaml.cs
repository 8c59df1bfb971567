/*
 * Shows the playlists of one sub-group inside a playlists page, and lets the user open a playlist
 * or reorder the list. The host page sets ParentPage, SubGroupType and a PlaylistSubGroupItem as
 * BindingContext. OnAppearing then sets the sort label, manages the loading overlay and asks the
 * parent to rebuild its tab content. A tap either opens the playlist through the parent, opens a
 * dedicated page, or loads the playlist's topic filters from the API and navigates to search
 * results. Sorting goes through one shared action sheet: the choice reorders the group's Playlists
 * in memory, or by server order for Last Played, and rebinds the list view.
 */
using NorveLix.Converters;
using NorveLix.Interfaces;
using NorveLix.Models;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.ViewModels;
using NorveLix.Views.ActionSheet;
using NorveLix.Views.Custom_Views;
using NorveLix.Views.MainContent.Search;
using ApiSDK;
using ApiSDK.Playlists.Models;
using ApiSDK.Playlists.Responses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Refit;
using NorveLix.Utils;
using VisualElement = Xamarin.Forms.VisualElement;
using ApiSDK.MyLibrary;
using static NorveLix.Utils.UtilityExtension;
using PCLStorage;

namespace NorveLix.Views.MainContent.Playlists
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubGroupPlaylistsPage : ContentPage
    {
        /// <summary>
        /// OnAppearing and PlaylistTapped both call into this page, so it is set before the page
        /// first appears.
        /// </summary>
        public PlayListsPage ParentPage { get; set; }
        /// <summary>
        /// One action sheet per page, reused on every sort tap; its SortByModelList is replaced
        /// with each selection result and carried into the next opening.
        /// </summary>
        SortByActionSheet SortByActionSheet = new SortByActionSheet();
        public SubGroupType SubGroupType { get; set; }
        /// <summary>
        /// Holds the handler now attached to the sheet, so ShowSortOptions can detach it before
        /// attaching a new one.
        /// </summary>
        SortByActionSheet.OnSelectCardViewItem sortTypeSelected;
        public SubGroupPlaylistsPage()
        {
            InitializeComponent();
            setUpSubscribers();
            setUpPublishers();

            // Starts from the shared playlist sort options; later selections replace this list.
            SortByActionSheet.SortByModelList = Utility.Instance().PlaylistSortModels;
        }

        void setUpPublishers()
        {
            MessagingCenter.Send<ContentPage, bool>(this, "ShouldIShowMiniPlayer", true);
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // RENRORIA groups label their starting order as newest first and all other groups as
            // last updated; only the label is set here, and the list itself is not reordered.
            if (SubGroupType == SubGroupType.RENRORIA)
            {
                SortLbl.Text = "Sort by: Newest To Oldest";
            }
            else
            {
                SortLbl.Text = "Sort by: Last Updated";
            }
            // The overlay is shown only while the playlist auto-load is still running; the two
            // timers below take it down.
            if (Utility.IsAutoLoadPlaylistUpdating)
            {
                await Utility.ShowLoadingPage();
                
            }

            // Polls once a second and hides the overlay as soon as the auto-load finishes;
            // returning false stops the timer and true keeps it running.
            Device.StartTimer(TimeSpan.FromMilliseconds(1000), () =>
            {
                if (!Utility.IsAutoLoadPlaylistUpdating)
                {
                    Task.Run(async () => {
                        await Utility.HideLoadingPage();
                        return false;
                    });
                    return false;
                }
                return true;
            });
            int timerTicks = 0;
            // Fallback timer: the first tick at 10 s only increments timerTicks, and the second at
            // 20 s hides the overlay and stops. The overlay is therefore gone about 20 seconds
            // after the page appears, even if the auto-load never finishes.
            Device.StartTimer(TimeSpan.FromMilliseconds(10000), () =>
            {
                if (timerTicks > 0)
                {
                    Task.Run(async () => {
                        await Utility.HideLoadingPage();
                        return false;
                    });
                    return false;
                }
                ++timerTicks;
                return true;
            });
            // Runs on every appearance, so the parent's tab content is rebuilt each time this page
            // is shown again.
            RefreshParentPage();
        }

        public void RefreshParentPage()
        {
            ParentPage.setupBelneLioTabContent();
        }

        void setUpSubscribers()
        {
            // These messages only toggle the mini-player's visibility; the sender and argument are
            // not read.
            MessagingCenter.Subscribe<AudioPlayerPageViewModel, bool>(this, "ShowMiniPlayer", (sender, arg) =>
            {
                miniplayerpl.IsVisible = true;
            });
            MessagingCenter.Subscribe<MiniPlayerModel>(this, "HideMiniPlayer", (sender) =>
            {
                miniplayerpl.IsVisible = false;
            });
        }

        async void PlaylistTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            PlayList selectedList = e.ItemData as PlayList;
            // Only playlists in the AutoUpdate group take the special routes below; all others
            // open their lectures through the parent page.
            if (selectedList.playListGroupName != "AutoUpdate")
            {
                ParentPage.navigateToPlaylistLecturesPage(selectedList, false);
            } else {
                // Names are lower-cased before comparing, so "Most Popular" and "MOST POPULAR"
                // both open the dedicated page.
                if (selectedList.PlayListNameWithOutHTML.ToLower() == "most popular")
                {
                    var mostPopularPage = new MostPopularPage();
                    await Shell.Current.Navigation.PushAsync(mostPopularPage);
                }
                else if (selectedList.PlayListNameWithOutHTML.ToLower() == "ready for testing")
                {
                    var readyForTestingPage = new ReadyForTestingPage();
                    await Shell.Current.Navigation.PushAsync(readyForTestingPage);
                }
                else
                {
                    try
                    {
                        await Utility.ShowLoadingPage();

                        var TempSearchFilter = new ObservableCollection<SearchFilter>();

                        // Fetches the playlist's saved sub-query; only its first Topic filter is
                        // used.
                        var subQueries = await App.ServiceProvider.GetService<IMobileApi>().GetPlaylistSubQuery(playlistId: selectedList.playListID);
                        var topicTitleFilter = subQueries.Filters.Where(p => p.FilterType == SearchFields.Topic).FirstOrDefault();

                        // The topic value holds several topics joined by '&', and each part
                        // becomes its own Topic filter; for example, "a&b" gives two filters with
                        // the values "a" and "b".
                        foreach (var item in (topicTitleFilter.Value??"").Split("&").ToList())
                        {
                            TempSearchFilter.Add(new SearchFilter()
                            {
                                FilterType = SearchFields.Topic,
                                Value = item
                            });
                        }

                        // Hidden before navigating, so the overlay does not stay over the results
                        // page.
                        await Utility.HideLoadingPage();

                        // The keyword and the JSON filter list are URI-escaped because they travel
                        // in the route's query string; SearchType is passed as the enum's integer
                        // value.
                        await Shell.Current.GoToAsync($"SearchResultsPage?keyword={Uri.EscapeDataString(selectedList.PlayListNameWithOutHTML ?? "")}&SearchType={(int)SearchResultType.Playlist}&SubTopicSubStateRequirementsArrFilter={Uri.EscapeDataString(JsonConvert.SerializeObject(TempSearchFilter))}");
                    }
                    catch (System.Exception ex)
                    {
                        // Any exception from the fetch, the filter building or the navigation ends
                        // here: the overlay is hidden and a short generic alert is shown.
                        await Utility.HideLoadingPage();

                        await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                    }

                    
                }
            }

        }

        void ShowSortOptions(object sender, EventArgs args)
        {
            // The sheet is shown through the loading-page service; the handler below hides it once
            // a choice arrives.
            DependencyService.Get<ILodingPageService>().ShowLoadingPage(SortByActionSheet);
            // The handler captures this group, so each sort works on the group that was bound when
            // the sheet was opened.
            PlaylistSubGroupItem playlistSubGroup = BindingContext as PlaylistSubGroupItem;
            List<PlayList> playLists = new List<PlayList>();
            // Detaching the previous handler first keeps a single handler on the shared sheet, so
            // one choice is not applied once for every earlier tap.
            SortByActionSheet.OnSelectCardItem -= sortTypeSelected;
            SortByActionSheet.OnSelectCardItem += sortTypeSelected = async (object s, MySortByEventArgs e) =>
            {
                switch (e.Type)
                {
                    case "Newest To Oldest":
                        // Each in-memory sort writes the new order back to the group, then resets
                        // BindingContext and ItemsSource so the list view redraws in that order.
                        playLists = playlistSubGroup.Playlists.OrderByDescending(i => i.createdDate).ToList();
                        playlistSubGroup.Playlists = playLists;
                        BindingContext = playlistSubGroup;
                        listView.ItemsSource = playlistSubGroup.Playlists;
                        SortLbl.Text = "Sort by: Newest To Oldest";
                        break;
                    case "Oldest To Newest":
                        playLists = playlistSubGroup.Playlists.OrderBy(i => i.createdDate).ToList();
                        playlistSubGroup.Playlists = playLists;
                        BindingContext = playlistSubGroup;
                        listView.ItemsSource = playlistSubGroup.Playlists;
                        SortLbl.Text = "Sort by: Oldest To Newest";
                        break;
                    case "Last Played":
                        // The server expects a playlist type name. For BelneLio the type is read
                        // from the group name, which contains markup, so the check looks for the
                        // text between '>' and '<'. Groups that match no case keep the default.
                        string pltype = "AutoUpdate Playlist";
                        if (SubGroupType == SubGroupType.BelneLio)
                        {
                            if (playlistSubGroup.SubGroupName.Contains(">Subscriptions<"))
                               pltype = "Subscriptions";
                            else if (playlistSubGroup.SubGroupName.Contains(">Board Reviews<"))
                                pltype = "Board Reviews";
                            else if (playlistSubGroup.SubGroupName.Contains(">Auto-Updated Playlists<"))
                                pltype = "Auto-Updated Playlists";
                        }
                        else if (SubGroupType == SubGroupType.RENRORIA)
                        {
                            pltype = "RENRORIA";
                        }
                        else if (SubGroupType == SubGroupType.Melririx)
                        {
                            pltype = "MELRIRIX";
                        }
                        else if (SubGroupType == SubGroupType.Continnum)
                        {
                            pltype = "CONTINUUM";
                        }
                        else if (SubGroupType == SubGroupType.Collections)
                        {
                            pltype = "Collections";
                        }
                        // Not awaited: the handler continues straight away, and the list and label
                        // change only when the server's answer arrives.
                        sortPlaylistsByLastPlayed(pltype, playlistSubGroup);
                        break;
                   
                    case "Last Updated":
                        playLists = playlistSubGroup.Playlists.OrderByDescending(i => i.lastUpdatedDate).ToList();
                        playlistSubGroup.Playlists = playLists;
                        BindingContext = playlistSubGroup;
                        listView.ItemsSource = playlistSubGroup.Playlists;
                        SortLbl.Text = "Sort by: Last Updated";
                        break;
                    case "Duration (Longest to Shortest)":
                        playLists = playlistSubGroup.Playlists.OrderByDescending(i => i.playlistDurationSeconds).ToList();
                        playlistSubGroup.Playlists = playLists;
                        BindingContext = playlistSubGroup;
                        listView.ItemsSource = playlistSubGroup.Playlists;
                        SortLbl.Text = "Sort by: Duration (Longest to Shortest)";
                        break;
                    case "Duratiion (Shortest to Longest)":
                        playLists = playlistSubGroup.Playlists.OrderBy(i => i.playlistDurationSeconds).ToList();
                        playlistSubGroup.Playlists = playLists;
                        BindingContext = playlistSubGroup;
                        listView.ItemsSource = playlistSubGroup.Playlists;
                        SortLbl.Text = "Sort by: Duratiion (Shortest to Longest)";
                        break;
                    case "Course Name (A-Z)":
                        // Orders by the name without markup, using the default culture-sensitive
                        // string comparison.
                        playLists = playlistSubGroup.Playlists.OrderBy(i => i.PlayListNameWithOutHTML).ToList();
                        playlistSubGroup.Playlists = playLists;
                        BindingContext = playlistSubGroup;
                        listView.ItemsSource = playlistSubGroup.Playlists;
                        SortLbl.Text = "Sort by: Course Name (A-Z)";
                        break;
                    case "Course Name (Z-A)":
                        playLists = playlistSubGroup.Playlists.OrderByDescending(i => i.PlayListNameWithOutHTML).ToList();
                        playlistSubGroup.Playlists = playLists;
                        BindingContext = playlistSubGroup;
                        listView.ItemsSource = playlistSubGroup.Playlists;
                        SortLbl.Text = "Sort by: Course Name (Z-A)";
                        break;
                }
                // Runs for every choice, including ones that match no case.
                DependencyService.Get<ILodingPageService>().HideLoadingPage();
                // A Cancel choice matches no case above, so the list keeps its order and the
                // sheet's option list is not replaced.
                if (e.Type != "Cancel")
                {
                    // Keeps the options the sheet returned for its next opening.
                    SortByActionSheet.SortByModelList = e.Result as ObservableCollection<SortByModel>;
                }
            };
        }

        /// <summary>
        /// Asks the server for the last-played order of the given playlist type and applies that
        /// order to this group's list.
        /// </summary>
        async void sortPlaylistsByLastPlayed(string pltype, PlaylistSubGroupItem playlistSubGroup)
        {
            await Utility.ShowLoadingPage();
            var _apiService = App.ServiceProvider.GetService<IMobileApi>();
            List<PlaylistSortByLastPlayed> sortedList = new List<PlaylistSortByLastPlayed>();
            try
            {
                sortedList = await _apiService.GetPlaylistsSortedByLastPlayed(pltype);
            }
            catch(Exception ex)
            {
               // Returning here leaves the group's list and the sort label unchanged; the overlay
               // is hidden first so it does not stay on screen.
               ex.AnalyticsLogError("Error while fetching sorted list of playlists by last played");
               await Utility.HideLoadingPage();
               return;
            }

            // The result keeps only playlists present in both the server's last-played list and
            // this group, in server order. Playlists the server does not return are left out of
            // the list shown here; if the request fails the list stays as it was.
            var tempList = new List<PlayList>();
            var appplayists = playlistSubGroup.Playlists;
            // Example: server ids 7, 3, 9 and group ids 3, 5, 7 give the order 7, 3. Id 9 has no
            // match in the group and is skipped, and 5 is dropped.
            for (var i = 0; i < sortedList.Count; ++i)
            {
                var id = sortedList[i].PlaylistId;
                // If several playlists in the group share an id, only the first one is kept.
                var pl = appplayists.Where(o => o.playListID == id).ToList();
                if (pl != null && pl.Count>0)
                {
                    tempList.Add(pl[0]);
                }
            }
            // The filtered list replaces the group's Playlists, so later in-memory sorts work on
            // this shorter list.
            playlistSubGroup.Playlists = tempList;
            BindingContext = playlistSubGroup;
            listView.ItemsSource = playlistSubGroup.Playlists;
            SortLbl.Text = "Sort by: Last Played";
            await Utility.HideLoadingPage();
        }
    }
}
