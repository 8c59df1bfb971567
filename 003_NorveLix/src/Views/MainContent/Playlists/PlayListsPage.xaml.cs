/*
 * Shows the app's playlist groups as tabs: it builds the set of visible tabs from connectivity and
 * from the tabs the view model reports, then loads each tab's content when that tab is tapped or
 * refreshed. The constructor wires the tap handler and the MessagingCenter subscriptions, then
 * calls fetchPlaylistData, whose callback runs setUpTabs. Refresh messages, connectivity changes
 * and a string preference checked in OnAppearing all send control back through that same path.
 * Taps and pull-to-refresh map the chosen tab to one setup method, which fetches that group,
 * rebinds its content view and broadcasts "Playlist Group Type Changed". playlistsTabView is shown
 * online and downloadedplaylistsTabView offline, and numberOfTabs and playlistGroupType are page
 * state updated by these methods.
 */
using System;
using System.Linq;
using System.Threading;
using ApiSDK.Playlists.Models;
using NorveLix.Models;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Services.Resource;
using NorveLix.Utils;
using NorveLix.ViewModels;
using NorveLix.Views.MainContent.Views;
using NorveLix.Views.MainContent.Views.Playlists;
using Microsoft.AppCenter.Analytics;
using Syncfusion.XForms.TabView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static NorveLix.ViewModels.PlayListViewModel;

namespace NorveLix.Views.MainContent.Playlists
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class PlayListsPage : ContentPage
    {
        /// <summary>
        /// Count of tabs made visible by the latest setUpTabs run. resetAllTabsVisibility sets it
        /// back to zero, and the count then decides how many headers the tab strip shows.
        /// </summary>
        int numberOfTabs;

        /// <summary>
        /// Group of the tab whose content was last loaded. It is set by setTabContent, or to My
        /// when setUpTabs leaves My Playlists selected.
        /// </summary>
        ApiSDK.Playlists.Models.PlaylistGroupType playlistGroupType { get; set; }

        /// <summary>
        /// Set to true when setUpTabs runs offline. PullToRefresh_Refreshing reads it to allow an
        /// offline reload of downloads whatever tab index is selected.
        /// </summary>
        bool isDownloadedTab { get; set; }

        /// <summary>
        /// The page's only view model. fetchPlaylistData fills its PlaylistGroup and playlistTabs,
        /// and setUpTabs and the tab setup methods read them.
        /// </summary>
        PlayListViewModel playListViewModel = new PlayListViewModel();

        public PlayListsPage()
        {
            InitializeComponent();

            // The handler is attached before the first load, so bolding and content loading apply
            // from the very first tap.
            playlistsTabView.TabItemTapped += TabView_TabItemTapped;

            // Subscriptions are registered before the first fetch, so refresh and mini-player
            // messages sent while it runs are not missed.
            setUpSubscribers();
            setUpPublishers();
            fetchPlaylistData();
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            //To fix the issue where orginal listing does not show for lectures in sub playlist
            if (Preferences.Get("PlaylistDataLoaded", "false") == "false")
            {
                // The preference is kept as a string, and a missing key reads as "false". Setting
                // it to "true" before fetching means later appearances skip this reload until
                // something else writes "false" again.
                Preferences.Set("PlaylistDataLoaded", "true");
                fetchPlaylistData();
            }

            // The header's credit score is refreshed on every appearance, not only on the first
            // one.
            HeaderView.updateCreditScore();
            // To re-enable add lectures to playlist further
            MessagingCenter.Send<PlayListsPage>(this, "Reset add lectures to playlist");
        }

        private bool canRefreshPlay()
        {
            // Returns true only when the device is online, the online tab view is shown, and
            // exactly one of its tabs is visible and titled "Downloaded". For example, visible
            // Downloaded and Archived tabs give a count of 2, which returns false.
            if (!InternetConnectivity.Instance.IsConnected)
            {
                return false;
            }

            if (!playlistsTabView.IsVisible)
            {
                return false;
            }
            if (playlistsTabView.IsVisible)
            {
                var tabCounter = 0;
                String tabTitle = "";
                // Counts the visible tabs and keeps the title of the last one; that title only
                // matters when the count is 1.
                foreach (var item in playlistsTabView.Items)
                {
                    if (item.IsVisible)
                    {
                        tabCounter++;
                        tabTitle = item.Title;
                    }
                }

                if ((tabCounter == 1) && (tabTitle == "Downloaded"))
                {
                    return true;
                }
            }
            return false;

        }


        /// <summary>
        /// The loading overlay is shown here and hidden inside setUpTabs on both its success and
        /// failure paths. The view model's callback passes only the success flag on.
        /// </summary>
        private async void fetchPlaylistData()
        {
            await Utility.ShowLoadingPage();
            playListViewModel.fetchPlaylistData((result, success) =>
            {
                setUpTabs(success);
            });
        }

        async void PullToRefresh_Refreshing(object sender, EventArgs args)
        {
            pullToRefresh.IsRefreshing = true;
            if (playlistsTabView != null && playlistsTabView.Items != null)
            {
                // The selected index is cast straight to PlaylistGroupType, so the switch below
                // treats tab index n as the enum member whose value is n. The index is read from
                // playlistsTabView even when offline.
                PlaylistGroupType tabType = (PlaylistGroupType)playlistsTabView.SelectedIndex;



                // Offline, a refresh is allowed only for downloads, either when the page was set
                // up offline or when the index maps to Downloaded; the downloaded tab is then
                // reloaded from the local database. Any other offline refresh shows the
                // no-internet message and clears the spinner.
                if ((!InternetConnectivity.Instance.IsConnected) && (isDownloadedTab || (tabType == PlaylistGroupType.Downloaded)))
                {
                    tabType = PlaylistGroupType.Downloaded;
                }
                else
                {
                    if (!InternetConnectivity.Instance.IsConnected)
                    {
                        await Utility.ShortAlert(AppResource.SystemNoInternetMessage);
                        pullToRefresh.IsRefreshing = false;
                        return;
                    }
                }

                // Each case starts an async void setup method and returns at once. IsRefreshing is
                // therefore cleared below before that tab's content has finished loading; the
                // setup method's own loading page covers that wait.
                switch (tabType)
                {
                    case PlaylistGroupType.My:
                        setupMyPlaylistTabContent();
                        break;
                    case PlaylistGroupType.ByRENRORIA:
                        setupRENRORIATabContent();
                        break;
                    case PlaylistGroupType.ByBelneLio:
                        setupBelneLioTabContent();
                        break;
                    case PlaylistGroupType.Melririx:
                        setupMelririxTabContent();
                        break;
                    case PlaylistGroupType.Continuum:
                        setupContinuumTabContent();
                        break;
                    case PlaylistGroupType.Downloaded:
                        setupDownloadTabContent();
                        break;
                    case PlaylistGroupType.Archived:
                        setupArchivedTabContent();
                        break;
                    // An index with no matching enum member reloads nothing and just stops the
                    // spinner.
                    default:
                        break;
                }
            }
            pullToRefresh.IsRefreshing = false;
        }

        void setUpPublishers()
        {
            // Tells subscribers that use ContentPage as the sender that the mini player should be
            // shown.
            MessagingCenter.Send<ContentPage, bool>(this, "ShouldIShowMiniPlayer", true);
        }

        private void setUpSubscribers()
        {
            // Three sender types publish kRefreshPlaylist, and MessagingCenter matches on the
            // sender type. A separate subscription for each is needed so that any of them rebuilds
            // the tabs.
            MessagingCenter.Subscribe<PlayListViewModel>(this, Constants.kRefreshPlaylist, sender =>
            {
                fetchPlaylistData();
            });

            MessagingCenter.Subscribe<AudioPlayerPageViewModel, bool>(this, "ShowMiniPlayer", (sender, arg) =>
            {
                // The mini player's height switches between 44 when shown and 0 when hidden.
                this.miniplayerpl.HeightRequest = 44;
            });

            MessagingCenter.Subscribe<MiniPlayerModel>(this, "HideMiniPlayer", (sender) =>
            {
                this.miniplayerpl.HeightRequest = 0;
            });

            MessagingCenter.Subscribe<LibraryViewModel>(this, Constants.kRefreshPlaylist, sender =>
            {
                fetchPlaylistData();
            });

            MessagingCenter.Subscribe<PlaylistLecturesHeaderView>(this, Constants.kRefreshPlaylist, sender =>
            {
                fetchPlaylistData();
            });

            // Going online and going offline both rebuild the tabs, because setUpTabs chooses the
            // tab view and tabs from the connectivity at the time it runs.
            MessagingCenter.Subscribe<InternetConnectivity>(this, Constants.kSystemBackOnlineEvent, async sender =>
            {
                fetchPlaylistData();
            });

            MessagingCenter.Subscribe<InternetConnectivity>(this, Constants.kSystemOfflineEvent, async sender =>
            {
                fetchPlaylistData();
            });

            // Handles removal of a download from the auto-updated list. arg goes to
            // deletePlaylistDownload, then the BelneLio group is fetched again and the page
            // returned by Utility.getInstance is rebound to a new subgroup item holding the
            // auto-update playlists.
            MessagingCenter.Subscribe<ContentPage, String>(this, Constants.kRefreshPlaylistLecturesView, async (sender, arg) =>
            {
                try
                {
                    // The flag is raised before the delete and lowered on the main thread after
                    // the page has been rebound, or in the catch when a step fails.
                    Utility.IsAutoLoadPlaylistUpdating = true;
                    await playListViewModel.deletePlaylistDownload(arg);
                    SubGroupPlaylistsPage currentPage = Utility.getInstance();
                    var playListGroupData = await playListViewModel.fetcheBelneLioPlaylists(PlaylistGroupType.ByBelneLio);
                    PlaylistSubGroupItem currentSubGroupItem = new PlaylistSubGroupItem();
                    currentSubGroupItem.SubGroupName = "Auto-Updated Playlists";
                    // For example, a count of 1 gives "1 Playlist", 4 gives "4 Playlists", and 0
                    // gives "0 Playlist".
                    currentSubGroupItem.CountInformation = PluralizeText(playListGroupData.byBelneLio.autoUpdatePlayListGroup.Count, "Playlist");
                    // ToList builds a new list, which is stored back on the group and then used as
                    // the subgroup's Playlists.
                    var autoUpdatePlaylist = playListGroupData.byBelneLio.autoUpdatePlayListGroup.ToList();
                    playListGroupData.byBelneLio.autoUpdatePlayListGroup = autoUpdatePlaylist;
                    currentSubGroupItem.Playlists = playListGroupData.byBelneLio.autoUpdatePlayListGroup;
                    // The handler resumes after several awaits, so the rebinding and the flag
                    // reset are posted to the main thread.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        currentPage.BindingContext = currentSubGroupItem;
                        Utility.IsAutoLoadPlaylistUpdating = false;
                    });
                }
                catch (Exception ex)
                {
                    // The flag is lowered here as well, so a failed delete or fetch does not leave
                    // it raised.
                    NorveLix.Utils.UtilityExtension.AnalyticsLogError(ex, "Error while refreshing autoupdating playlist page after remove button click");
                    Utility.IsAutoLoadPlaylistUpdating = false;
                }
            });
        }

        private string PluralizeText(int count, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return "";
            }
            // The word is trimmed, and "s" is added only when count is greater than 1. For
            // example, (3, " Playlist ") gives "3 Playlists", while a null or empty word gives ""
            // for any count.
            return $"{count} {(count > 1 ? value.Trim() + "s" : value.Trim())}";

        }

        /// <summary>
        /// Rebuilds the tab set from connectivity and the tabs the view model returned. Online with
        /// every group present, the count is 7 (Downloaded, Archived, Melririx, RENRORIA, Continuum,
        /// BelneLio, My), so 3 headers are shown. Offline it is 1, with Downloaded only.
        /// </summary>
        private async void setUpTabs(bool isSuccess)
        {
            // On failure only the loading page is hidden. Tab visibility and content from any
            // earlier run stay as they were.
            if (!isSuccess)
            {
                await Utility.HideLoadingPage();
                return;
            }

            // Hides every counted tab and zeroes numberOfTabs, so the increments below count only
            // this run.
            resetAllTabsVisibility();

            if (InternetConnectivity.Instance.IsConnected)
            {
                myPlaylistsTab.IsVisible = true;
            }

            // The Downloaded tab is always shown and counted. Both it and the offline view's
            // Downloaded tab bind to the same PlaylistGroup, but only the online one adds to
            // numberOfTabs.
            downloadedTab.IsVisible = true;
            downloadedTabContent.BindingContext = playListViewModel.PlaylistGroup;
            downloadedTabContent.ParentPage = this;
            numberOfTabs++;
            downloadedTab.TitleFontAttributes = FontAttributes.None;
            downloadedTab.TitleFontFamily = "AvenirMedium";
            offlinedownloadedTabContent.BindingContext = playListViewModel.PlaylistGroup;
            offlinedownloadedTabContent.ParentPage = this;
            offlinedownloadedTab.TitleFontAttributes = FontAttributes.None;
            offlinedownloadedTab.TitleFontFamily = "AvenirMedium";


            if (InternetConnectivity.Instance.IsConnected)
            {
                archivedTab.IsVisible = true;
                archivedContent.ParentPage = this;
                numberOfTabs++;
            }
            // The Melririx, Continuum and BelneLio tabs appear only when playlistTabs holds an
            // entry of that type; their visibility does not depend on connectivity.
            if (playListViewModel.playlistTabs.Find(p => p.playlistType == PlaylistGroupType.Melririx) != null)
            {
                byMelririxTab.IsVisible = true;
                byMelririxConent.ParentPage = this;
                numberOfTabs++;
            }

            var renroriaData = playListViewModel.playlistTabs.Find(p => p.playlistType == PlaylistGroupType.ByRENRORIA);
            bool isFreeTrial = FreeTrial.Instance.IsFreeTrial;

            // remove RENRORIA from free trial on Prisanex
            if (!AppManager.Instance.IsPrisaNexClinicalPulseApp)
            {
                // isFreeTrial is forced to false unless IsPrisaNexClinicalPulseApp is set. The
                // RENRORIA tab is therefore hidden only during a free trial in that app; otherwise
                // it shows whenever playlistTabs holds the type.
                isFreeTrial = false;
            }
            if (renroriaData != null && isFreeTrial == false)
            {
                byRENRORIATab.IsVisible = true;
                byRENRORIAConent.ParentPage = this;
                numberOfTabs++;
                byRENRORIATab.TitleFontAttributes = FontAttributes.None;
                byRENRORIATab.TitleFontFamily = "AvenirMedium";
            }
            if (playListViewModel.playlistTabs.Find(p => p.playlistType == PlaylistGroupType.Continuum) != null)
            {
                byContinuumTab.IsVisible = true;
                byContinuumContent.ParentPage = this;
                numberOfTabs++;
                byContinuumTab.TitleFontAttributes = FontAttributes.None;
                byContinuumTab.TitleFontFamily = "AvenirMedium";
            }
            if (playListViewModel.playlistTabs.Find(p => p.playlistType == PlaylistGroupType.ByBelneLio) != null)
            {
                // The title comes from resources, which is why setTabContent maps both "By
                // Prisanex" and "By BelneLio" to this group.
                byBelneLioTab.Title = ResourceService.GetString("PlaylistByAppTabName");
                byBelneLioTab.IsVisible = true;
                byBelneLioContent.ParentPage = this;
                numberOfTabs++;
                byBelneLioTab.TitleFontAttributes = FontAttributes.None;
                byBelneLioTab.TitleFontFamily = "AvenirMedium";
            }

            if (InternetConnectivity.Instance.IsConnected) // disable My Playlists on offline mode
            {
                myPlaylistsTab.IsVisible = true;

                // My Playlists content is loaded during setup rather than on tap. Thread.Sleep
                // then blocks the calling thread for 500 ms before the list is updated.
                PlaylistGroup playlistGroup = await playListViewModel.fetchePlaylistsOfType(PlaylistGroupType.My);//for param based on orgid        
                Thread.Sleep(500);

                myPlaylistsContent.ParentPage = this;
                myPlaylistsContent.updateListItemSource(playlistGroup);
                numberOfTabs++;
                // Another tab left selected (e.g. Archived after an unarchive) is reloaded too, so it is not stale.
                var selectedTab = playlistsTabView.Items[playlistsTabView.SelectedIndex];
                if (selectedTab != myPlaylistsTab && selectedTab.IsVisible)
                {
                    setTabContent(selectedTab.Title);
                }
                else
                {
                    // When My Playlists is selected, or the selected tab is hidden, the page only
                    // records My and broadcasts it, because its content was just loaded above.
                    playlistGroupType = PlaylistGroupType.My;
                    MessagingCenter.Send(this, "Playlist Group Type Changed", PlaylistGroupType.My);
                }
            }

            else
            {
                // Marks offline setup so that pull-to-refresh still reloads downloads. The header
                // count set next is set again by the count check below.
                isDownloadedTab = true;
                playlistsTabView.VisibleHeaderCount = 1;
            }

            //if number of tabs is < 3 then vistual count is set to numebr of tabs, we have fixed value as 3 tabs as we want any tabs to show Downloaded, Archived or Your
            if (numberOfTabs < 3)
            {
                // The check runs after both branches, so it also decides the header count offline.
                // For example, 2 counted tabs give 2 headers and 7 give 3.
                playlistsTabView.VisibleHeaderCount = numberOfTabs;
            }
            else
            {
                playlistsTabView.VisibleHeaderCount = 3;
            }

            await Utility.HideLoadingPage();
        }

        void resetAllTabsVisibility()
        {
            // Exactly one of the two tab views is shown, chosen by the current connectivity. The
            // offline Downloaded tab's own visibility is not reset here.
            if (InternetConnectivity.Instance.IsConnected)
            {
                playlistsTabView.IsVisible = true;
                downloadedplaylistsTabView.IsVisible = false;
            }
            else
            {
                playlistsTabView.IsVisible = false;
                downloadedplaylistsTabView.IsVisible = true;
            }
            numberOfTabs = 0;
            byBelneLioTab.IsVisible = false;
            byRENRORIATab.IsVisible = false;
            byMelririxTab.IsVisible = false;
            byContinuumTab.IsVisible = false;
            myPlaylistsTab.IsVisible = false;
            downloadedTab.IsVisible = false;
            archivedTab.IsVisible = false;
        }

        async void TabView_TabItemTapped(object sender, TabItemTappedEventArgs e)
        {
            // Offline, a tap on any tab not titled "Downloaded" is cancelled with a message, so no
            // tab other than Downloaded can be selected.
            if (!InternetConnectivity.Instance.IsConnected)
            {
                if (!e.TabItem.Title.Equals("Downloaded"))
                {
                    e.Cancel = true;
                    await Utility.ShortAlert(AppResource.LectureDownloadedTabNavigateMessage);
                    return;
                }
            }

            // Tabs are matched by title: the tapped one gets bold AvenirHeavy and every other tab
            // gets plain AvenirMedium, which setUpTabs also uses as its default.
            foreach(SfTabItem item in (sender as SfTabView).Items)
            {
                if(item.Title == e.TabItem.Title)
                {
                    item.TitleFontAttributes = FontAttributes.Bold;
                    item.TitleFontFamily = "AvenirHeavy";
                }
                else
                {
                    item.TitleFontAttributes = FontAttributes.None;
                    item.TitleFontFamily = "AvenirMedium";
                }
            }

            setTabContent(e.TabItem.Title);
        }

        void setTabContent(string groupType)
        {
            // Maps a displayed tab title to its group and loader. "By Prisanex" and "By BelneLio"
            // share one case, and a title not listed leaves playlistGroupType unchanged and loads
            // nothing.
            switch (groupType)
            {
                case "My Playlists":
                    playlistGroupType = PlaylistGroupType.My;
                    setupMyPlaylistTabContent();
                    break;
                case "By RENRORIA":
                    playlistGroupType = PlaylistGroupType.ByRENRORIA;
                    setupRENRORIATabContent();
                    break;
                case "By Prisanex":
                case "By BelneLio":
                    playlistGroupType = PlaylistGroupType.ByBelneLio;
                    setupBelneLioTabContent();
                    break;
                case "By Melririx":
                    playlistGroupType = PlaylistGroupType.Melririx;
                    setupMelririxTabContent();
                    break;
                case "By Continuum":
                    playlistGroupType = PlaylistGroupType.Continuum;
                    setupContinuumTabContent();
                    break;
                case "Downloaded":
                    playlistGroupType = PlaylistGroupType.Downloaded;
                    setupDownloadTabContent();
                    break;
                case "Archived":
                    playlistGroupType = PlaylistGroupType.Archived;
                    setupArchivedTabContent();
                    break;
            }
        }

        async void setupDownloadTabContent()
        {
            await Utility.ShowLoadingPage();
            var playlistGroup = playListViewModel.PlaylistGroup;
            // Downloads are read from the local database rather than fetched, so this tab still
            // works offline.
            var downloadItems = await App.Database.GetPlaylistsAsync();
            playlistGroup.downloadedPlaylists = downloadItems;
            // Sorted by DownloadedDate with the newest first, then stored back on the shared
            // PlaylistGroup that both Downloaded views bind to.
            var sortedList = playListViewModel.PlaylistGroup.downloadedPlaylists.OrderByDescending(i => i.DownloadedDate).ToList();
            playListViewModel.PlaylistGroup.downloadedPlaylists = sortedList;
            // The group is the same object holding a new list, so the view is cleared first to read it again.
            downloadedTabContent.BindingContext = null;
            downloadedTabContent.BindingContext = playListViewModel.PlaylistGroup;
            await Utility.HideLoadingPage();
            // The change is broadcast only after the content has been rebound and the loading page
            // hidden, the same order every setup method below follows.
            MessagingCenter.Send(this, "Playlist Group Type Changed", PlaylistGroupType.Downloaded);
        }

        async void setupContinuumTabContent()
        {
            await Utility.ShowLoadingPage();
            // Like the Melririx and RENRORIA loaders, this fetches the group, builds its subgroup
            // items and then binds the whole group to the tab content.
            PlaylistGroup playlistGroup = await playListViewModel.fetchePlaylistsOfType(PlaylistGroupType.Continuum);
            playlistGroup.setUpContinuumSubGroupItems();
            byContinuumContent.BindingContext = playlistGroup;

            await Utility.HideLoadingPage();
            MessagingCenter.Send(this, "Playlist Group Type Changed", PlaylistGroupType.Continuum);
        }

        async void setupMyPlaylistTabContent()
        {
            await Utility.ShowLoadingPage();
            PlaylistGroup playlistGroup = await playListViewModel.fetchePlaylistsOfType(PlaylistGroupType.My);
            // Blocks the calling thread for 500 ms before the list is updated, as setUpTabs does
            // for the same tab.
            Thread.Sleep(500);
            // This tab's content is given the group through updateListItemSource rather than
            // through its BindingContext.
            myPlaylistsContent.updateListItemSource(playlistGroup);
            await Utility.HideLoadingPage();
            MessagingCenter.Send(this, "Playlist Group Type Changed", PlaylistGroupType.My);
        }

        async void setupMelririxTabContent()
        {
            await Utility.ShowLoadingPage();
            PlaylistGroup playlistGroup = await playListViewModel.fetchePlaylistsOfType(PlaylistGroupType.Melririx);
            playlistGroup.setUpMelririxSubGroupItems();
            byMelririxConent.BindingContext = playlistGroup;
            await Utility.HideLoadingPage();
            MessagingCenter.Send(this, "Playlist Group Type Changed", PlaylistGroupType.Melririx);
        }

        async void setupRENRORIATabContent()
        {
            await Utility.ShowLoadingPage();
            PlaylistGroup playlistGroup = await playListViewModel.fetchePlaylistsOfType(PlaylistGroupType.ByRENRORIA);
            playlistGroup.setUpRENRORIASubGroupItems();
            byRENRORIAConent.BindingContext = playlistGroup;
            await Utility.HideLoadingPage();
            MessagingCenter.Send(this, "Playlist Group Type Changed", PlaylistGroupType.ByRENRORIA);
        }
        async void setupArchivedTabContent()
        {
            await Utility.ShowLoadingPage();
            PlaylistGroup playlistGroup = await playListViewModel.fetchePlaylistsOfType(PlaylistGroupType.Archived);
            // The archived group is bound as fetched, with no subgroup items built.
            archivedContent.BindingContext = playlistGroup;
            await Utility.HideLoadingPage();
            MessagingCenter.Send(this, "Playlist Group Type Changed", PlaylistGroupType.Archived);
        }

        /// <summary>
        /// Public, unlike the other loaders. Only the byBelneLio part of the fetched group is
        /// bound, and its collections list is handed to the content view separately.
        /// </summary>
        public async void setupBelneLioTabContent()
        {
            await Utility.ShowLoadingPage();

            PlaylistGroup playlistGroup = await playListViewModel.fetcheBelneLioPlaylists(PlaylistGroupType.ByBelneLio);//for param based on orgid
            playlistGroup.byBelneLio.SetUpByBelneLioItems();

            byBelneLioContent.BindingContext = playlistGroup.byBelneLio;
            byBelneLioContent.collectionsList = playlistGroup.byBelneLio.collectionsPlayListGroup;

            await Utility.HideLoadingPage();
            MessagingCenter.Send(this, "Playlist Group Type Changed", PlaylistGroupType.ByBelneLio);
        }

        public async void navigateToPlaylistLecturesPage(ApiSDK.Playlists.Models.PlayList playList, bool isDownloadedPlaylist = false)
        {
            // A playlist with a lectureCount of 0 or less shows an alert instead of opening.
            // Otherwise the downloaded flag is given to the constructor and also set on the page's
            // property before it is pushed through Shell.
            if (playList.lectureCount > 0)
            {
                var playlistLecturesPage = new PlaylistLecturesPage(playList, isDownloadedPlaylist);
                playlistLecturesPage.isDownloadedPlayList = isDownloadedPlaylist;
                await Shell.Current.Navigation.PushAsync(playlistLecturesPage);
            }
            else
            {
                await Utility.ShortAlert(AppResource.NoLecturesInPlaylist);
            }
        }
    }
}
