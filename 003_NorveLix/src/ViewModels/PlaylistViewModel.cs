/*
 * Runs the playlist actions that the playlist screens request through MessagingCenter, and keeps
 * playlists in the local database for offline listening. The constructor subscribes handlers for
 * archive, unarchive, delete, create, rename, lecture removal, download, download cancel and
 * download removal. Most of them call the mobile API, show a short alert, wait a little longer on
 * iOS and then send kRefreshPlaylist. A download first stores the playlist and a link row for each
 * lecture. It then queues the URLs of lectures not yet stored, and downloadFile and
 * client_DownloadFileCompleted hand them to pooled WebClients one after another. Static flags,
 * locks and claimed UniqueIDs decide which of the subscribed instances acts on a download or a
 * download removal.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using ApiSDK.MyLibrary.Overflowmenu;
using NorveLix.Models;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Utils;
using NorveLix.ViewModels.Playlists;
using NorveLix.Views.Cells;
using NorveLix.Views.MainContent.Playlists;
using NorveLix.Views.MainContent.Views;
using Microsoft.AppCenter.Analytics;
using MyLibraryModels = ApiSDK.MyLibrary;
using Newtonsoft.Json;
using PlaylistModels = ApiSDK.Playlists.Models;
using PlaylistResponses = ApiSDK.Playlists.Responses;
using PlaylistRequest = ApiSDK.Playlists.Requests;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorveLix.ViewModels
{
    /// <summary>
    /// Xamarin's Preserve attribute with AllMembers keeps the linker from removing members that are
    /// reached only through bindings or reflection.
    /// </summary>
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class PlayListViewModel : BaseViewModel
    {
        private PlaylistModels.PlaylistGroup playlistGroup;
        /// <summary>
        /// The playlist being downloaded. The download handler sets it, and every download step
        /// reads it. It becomes null when a run completes, fails or finds no lectures.
        /// </summary>
        private PlaylistModels.PlayList playList;
        /// <summary>
        /// How many lectures the run expects to end up stored. It starts at the filtered count and
        /// drops by one for each lecture with no audio info and for each repeated id. downloadFile
        /// compares downloadedLectures against it to decide completion.
        /// </summary>
        private int lecturestoDownload;
        /// <summary>
        /// Private URLs waiting for a transfer. downloadPlaylist queues them in lecture order, and
        /// downloadFile takes them one at a time.
        /// </summary>
        ConcurrentQueue<string> downloadUrls = new ConcurrentQueue<string>();
        /// <summary>
        /// Ids counted as done in this run: lectures already stored before the run, and lectures
        /// whose transfer completed and whose rows were saved.
        /// </summary>
        ConcurrentBag<int> downloadedLectures = new ConcurrentBag<int>();
        /// <summary>
        /// Thread that posts the latest progress message. A new one starts only after the previous
        /// one has finished, so progress ticks that arrive while it runs are dropped.
        /// </summary>
        System.Threading.Thread BackgroundThread;
        /// <summary>
        /// Maps each queued private URL to its lecture. downloadFile uses it to name the file, and
        /// the completion handler uses it to find the lecture to save. Adding the same URL twice
        /// throws, and the catch in downloadPlaylist turns that into a cancelled run.
        /// </summary>
        Dictionary<string, MyLibraryModels.LibraryForSP> lectureItems = new Dictionary<string, MyLibraryModels.LibraryForSP>();
        /// <summary>
        /// Set once downloadFile finds the queue empty. While it is set, each newly queued lecture
        /// starts a transfer at once instead of waiting for a finished one. None of these methods
        /// clears it.
        /// </summary>
        bool isCurentDownloadCompete;
        /// <summary>
        /// Caps both the size of the WebClient pool and the number of transfers started while
        /// lectures are still being queued. With the value 1, files download one after another.
        /// </summary>
        int maxParallelism = 1;
        /// <summary>
        /// The last progress value the view sent with kCurrentDownloadProgress. It is copied into
        /// the playlist row each time a file completes.
        /// </summary>
        double _currentDownloadProgress = 0;
        /// <summary>
        /// Pool of WebClients that fetchWebClient creates lazily and that is kept across runs. The
        /// cancel handler calls CancelAsync on every client in it.
        /// </summary>
        ConcurrentBag<WebClient> webClients;
        /// <summary>
        /// The tab the playlist page last reported. After a finished download or a removed
        /// download, the refresh message is skipped when this is the self-managed, archived or
        /// ByBelneLioGroup tab.
        /// </summary>
        PlaylistModels.PlaylistGroupType selectedPlaylistGroupType;
        /// <summary>
        /// Shared by all instances. It becomes true when one instance claims a download and false
        /// when the run completes, fails, finds no lectures, finds no connection or is cancelled.
        /// The lecture loop and downloadFile check it so they can stop early.
        /// </summary>
        static bool isDownloadInProgress = false;
        /// <summary>
        /// Shared by all instances. A removal message sets it, and the claiming instance clears it
        /// only after a removal that succeeded.
        /// </summary>
        static bool isRemoveDownloadInProgress = false;
        /// <summary>
        /// Id of the playlist being downloaded. A repeated request for that same playlist gets no
        /// in-progress alert.
        /// </summary>
        static int downloadingPlaylistId;
        /// <summary>
        /// These two locks make the check of each flag and the claim of each UniqueID happen as one
        /// step.
        /// </summary>
        static readonly object obj = new object();
        static readonly object objdeleteDownload = new object();
        /// <summary>
        /// UniqueID of the instance that claimed the current download. Any other instance that
        /// receives the same message returns without acting.
        /// </summary>
        static string allowedPlaylist = string.Empty;
        static string allowedRemoveDownloadPlaylist = string.Empty;
        /// <summary>
        /// Callback for fetchPlaylistData. success is true when playlistTabs is non-null after the
        /// fetch.
        /// </summary>
        public delegate void PlaylistsDownloadCallBack(object sender, bool success);
        /// <summary>
        /// Helper view model that fetches a playlist's lectures, resolves each lecture's audio URL
        /// and tells virtual playlists apart from others.
        /// </summary>
        PlayListViewViewModel playListVM = new PlayListViewViewModel();
        /// <summary>
        /// The count left after the access filter, before any lecture is skipped. Virtual playlists
        /// get it as lectureCount at each save.
        /// </summary>
        int lecturesCountDownload;
        /// <summary>
        /// Each iOS handler waits shortAlertDelay × activityIndicatorDelay, that is 2 × 1200 = 2400
        /// ms, after a short alert before it sends a refresh.
        /// </summary>
        int shortAlertDelay = 2;
        int activityIndicatorDelay = 1200;

        /// <summary>
        /// A random id per instance, 32 hex digits in the "N" format. The download handler and the
        /// removal handler compare it with the id claimed in the shared static fields.
        /// </summary>
        private string _uniqueId = Guid.NewGuid().ToString("N");

        /// <summary>
        /// Subscribes every handler as soon as an instance is created, so each instance receives
        /// every message the views send.
        /// </summary>
        public PlayListViewModel()
        {
            setUpMessageSubscribers();
        }

        /// <summary>
        /// fetchPlaylistData fills this with the playlists stored in the local database, under
        /// downloadedPlaylists.
        /// </summary>
        public PlaylistModels.PlaylistGroup PlaylistGroup { get; set; }

        public string UniqueID
        {
            get
            {
               return _uniqueId;
            }
            set
            {
                _uniqueId = value;
            }
        }

        /// <summary>
        /// Holds the server's tabs, or a single downloaded tab when there is no connection. It
        /// keeps its earlier value when the fetch throws.
        /// </summary>
        public List<PlaylistResponses.PlaylistTabsDisplay> playlistTabs { get; set; }
        /// <summary>
        /// Registers every handler with this instance as the subscriber. The archive, unarchive,
        /// delete, create and rename handlers call async void methods without awaiting them, so
        /// each of those methods handles its own failures.
        /// </summary>
        private void setUpMessageSubscribers()
        {
            MessagingCenter.Subscribe<PlaylistView, int>(this, Constants.kArchivePlaylist, (sender, playlistID) =>
            {
                archivePlaylist(playlistID);
            });

            // Only stores the tab. The removal path and the completion path read it later.
            MessagingCenter.Subscribe<PlayListsPage, PlaylistModels.PlaylistGroupType>(this, "Playlist Group Type Changed", (sender, selectedPlaylistGroup) =>
            {
                selectedPlaylistGroupType = selectedPlaylistGroup;
            });

            // Download removal. While no removal runs, the first instance to take the lock claims
            // the removal. Every instance that handles the message then compares its UniqueID, and
            // only the claimer goes on.
            MessagingCenter.Subscribe<PlaylistView, int>(this, Constants.kRemovePlaylistDownload, async (sender, playlistID) =>
            {
                lock (objdeleteDownload)
                {
                    if (!isRemoveDownloadInProgress)
                    {
                        allowedRemoveDownloadPlaylist = UniqueID;
                    }
                    isRemoveDownloadInProgress = true;
                }
                // Instances that did not claim stop here. The flag stays set until the claimer
                // succeeds.
                if (UniqueID != allowedRemoveDownloadPlaylist)
                    return;

                // deletePlaylistDownload shows its own alert when it fails, so a false result ends
                // this handler quietly.
                if (await deletePlaylistDownload(playlistID))
                {
                    await Utility.ShortAlert(AppResource.PlaylistRemoveDownloadMessage, shortAlertDelay);
                    // Tabs for self-managed, archived and ByBelneLio playlists are not refreshed
                    // after a removed download. Every other tab is told to reload.
                    if (selectedPlaylistGroupType != PlaylistModels.PlaylistGroupType.selfmanagedPlaylists && selectedPlaylistGroupType != PlaylistModels.PlaylistGroupType.archivedPlaylists && selectedPlaylistGroupType != PlaylistModels.PlaylistGroupType.ByBelneLioGroup)
                    {
                        // On iOS the refresh is held back by 2 × 1200 = 2400 ms after the alert.
                        if (DeviceInfo.Platform == DevicePlatform.iOS)
                        {
                            await Task.Delay(shortAlertDelay * activityIndicatorDelay);
                        }
                        MessagingCenter.Send<PlayListViewModel>(this, Constants.kRefreshPlaylist);
                    }
                    // The flag is cleared only here, after a removal that succeeded.
                    isRemoveDownloadInProgress = false;
                    // The payload is a one-item list that holds the playlist id.
                    MessagingCenter.Send<PlayListViewModel, List<object>>(this, Constants.kPlaylistdownloadDeleted, new List<object>() { playlistID });
                }
            });


            MessagingCenter.Subscribe<PlaylistView, int>(this, Constants.kUnArchivePlaylist, (sender, playlistID) =>
            {
                unArchivePlaylist(playlistID);
            });
            MessagingCenter.Subscribe<PlaylistView, int>(this, Constants.kDeletePalylist, (sender, playlistID) =>
            {
                deletePlaylist(playlistID);
            });
            MessagingCenter.Subscribe<MyPlayLists, string>(this, Constants.kCreatePLaylist, (sender, playlistName) =>
            {
                createPlaylist(playlistName);
            });
            MessagingCenter.Subscribe<PlaylistView, string[]>(this, Constants.kEditPlaylist, (sender, names) =>
            {
                editPlaylist(names);
            });

            // Cancelling clears the queue and the counters but leaves the WebClients in the bag.
            // Each cancelled transfer then raises DownloadFileCompleted with Cancelled set, and
            // that handler removes the partial playlist; downloadPlaylist removes it too when its
            // lecture loop sees the cancel.
            MessagingCenter.Subscribe<PlaylistView, PlaylistModels.PlayList>(this, Constants.kDownloadPlaylistCancelled, async (sender, playlistItem) =>
            {
                try
                {
                    await Utility.ShowLoadingPage();
                    // Clearing the shared flag first makes the lecture loop in downloadPlaylist
                    // stop, and the next call to downloadFile stop as well.
                    isDownloadInProgress = false;
                    // webClients is still null when this instance has not started any transfer.
                    if (webClients != null)
                    {
                        foreach (var item in webClients)
                        {
                            item.CancelAsync();
                        }
                    }
                    downloadUrls.Clear();
                    lectureItems.Clear();
                    downloadedLectures.Clear();
                    lecturestoDownload = 0;
                    await Utility.HideLoadingPage();
                    await Utility.ShortAlert(AppResource.PlaylistDownloadCancelled);
                    // The id comes from the playList field, not from the message's playlistItem,
                    // so the message names the playlist this instance was downloading.
                    MessagingCenter.Send<PlayListViewModel, List<object>>(this, Constants.kPlaylistDownloadCancelled, new List<object>() { playList.playListID });
                }
                catch(Exception ex)
                {
                    await Utility.HideLoadingPage();
                    ex.AnalyticsLogError("Error while cancelling Playlist Download.");
                }

            });
            // Download request. While another download runs, a request for a different playlist
            // gets an alert. Every refused request sends kResetPlaylistDownloadCommand with the
            // requested id.
            MessagingCenter.Subscribe<PlaylistView, PlaylistModels.PlayList>(this, Constants.kDownloadPlaylist, async (sender, playlistItem) =>
            {
                if (isDownloadInProgress)
                {
                    if (playlistItem.playListID != downloadingPlaylistId)
                        await Application.Current.MainPage.DisplayAlert(AppResource.SystemAlert,AppResource.PlaylistDownloadInProgress, AppResource.SystemOK);
                    MessagingCenter.Send<PlayListViewModel, List<object>>(this, Constants.kResetPlaylistDownloadCommand, new List<object>() { playlistItem.playListID });
                }
                else
                {
                    // Inside the lock the flag is checked again, so only the first instance that
                    // finds it false claims the download.
                    lock (obj)
                    {
                        if (!isDownloadInProgress)
                        {
                            allowedPlaylist = UniqueID;
                        }
                        isDownloadInProgress = true;
                    }
                    // Instances that lost the claim return here, before any state changes.
                    if (UniqueID != allowedPlaylist)
                        return;

                    downloadingPlaylistId = playlistItem.playListID;
                    await Utility.ShowLoadingPage();
                    playList = playlistItem;
                    // downloadPlaylist is async void and is not awaited. It hides the loading page
                    // itself.
                    downloadPlaylist();
                }
            });

            MessagingCenter.Subscribe<PlaylistView, double>(this, Constants.kCurrentDownloadProgress, (sender, currentProgress) =>
            {
                _currentDownloadProgress = currentProgress;
            });

            // Removes lectures from a playlist on the server. The payload must be [playlistId,
            // List<int> lectureIds]; any other shape is ignored without an alert.
            MessagingCenter.Subscribe<PlaylistLecturesViewModel, List<object>>(this, Constants.kRemovelecturefromplaylist, async (sender, arg) =>
            {
                try
                {
                    if (arg != null && arg.Count == 2 && arg[0] is int && arg[1] is List<int>)
                    {
                        var removeRequest = new PlaylistModels.RemoveLectureFromPlaylistRequest()
                        {
                            LectureIds = (List<int>)arg[1],
                            PlaylistId = (int)arg[0]
                        };
                        bool isRemovedLecturesFromPlaylist = await _mobileApi.RemoveLecturesFromPlaylist(removeRequest);
                        if (isRemovedLecturesFromPlaylist)
                        {
                            await Utility.ShortAlert(AppResource.PlaylistLectureRemovedMessage, shortAlertDelay);
                            if (DeviceInfo.Platform == DevicePlatform.iOS)
                            {
                                await Task.Delay(shortAlertDelay * activityIndicatorDelay);
                            }
                            // Sends both a general playlist refresh and a refresh of this
                            // playlist's lecture list.
                            MessagingCenter.Send(this, Constants.kRefreshPlaylist);
                            MessagingCenter.Send<PlayListViewModel, int>(this, Constants.kRefreshPlaylistLectures, (int)arg[0]);
                            Analytics.TrackEvent("PlayList_Lecture_Removed", null);
                        }
                        else
                        {
                            await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                        }
                    }
                }
                catch (Exception ex)
                {
                    await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                    ex.AnalyticsLogError("Error while removing Lecture from Playlist.");
                }


            });

            // Takes the same payload as removal from a playlist, but it only deletes the stored
            // downloads of those lectures through LectureGroup.
            MessagingCenter.Subscribe<PlaylistLecturesViewModel, List<object>>(this, Constants.kRemoveLectureDownloadFromPlaylist, async (sender, arg) =>
            {

                try
                {
                    if (arg != null && arg.Count == 2 && arg[0] is int && arg[1] is List<int>)
                    {
                        var isDeleteLectureDownload = await LectureGroup.DeleteMultipleDownloadedLectures((List<int>)arg[1]);

                        if (isDeleteLectureDownload)
                        {
                            await Utility.ShortAlert(AppResource.LectureRemoveDownloadMessage, shortAlertDelay);
                            if (DeviceInfo.Platform == DevicePlatform.iOS)
                            {
                                await Task.Delay(shortAlertDelay * activityIndicatorDelay);
                            }
                            MessagingCenter.Send(this, Constants.kRefreshPlaylist);
                            MessagingCenter.Send<PlayListViewModel, int>(this, Constants.kRefreshPlaylistLectures, (int)arg[0]);
                        }
                        else
                        {
                            await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                        }
                    }
                }
                catch (Exception ex)
                {
                    await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                    ex.AnalyticsLogError("Error while removing downloaded Lecture from Playlist.");
                }


            });
        }


        /// <summary>
        /// Runs one playlist download. It checks the connection, fetches and filters the lectures,
        /// stores the playlist and its link rows, queues lectures not yet stored and starts
        /// transfers. Any exception hides the loading page and goes to handleCancelDownload, which
        /// removes what was stored.
        /// </summary>
        private async void downloadPlaylist()
        {
            try
            {
                // Without a connection the claim is released and the view is told to reset, before
                // anything is stored.
                if (!InternetConnectivity.Instance.IsConnected)
                {
                    isDownloadInProgress = false;
                    await Utility.HideLoadingPage();
                    MessagingCenter.Send<PlayListViewModel, List<object>>(this, Constants.kResetPlaylistDownloadCommand, new List<object>() { playList.playListID });
                    return;
                }
                var getLectures = await playListVM.fetchPlaylistLecturesDataForDownload(playList);

                // A null result becomes an empty list, which leads to the no-lectures branch.
                List<MyLibraryModels.LibraryForSP> lectures = getLectures != null ? getLectures.ToList() : new List<MyLibraryModels.LibraryForSP>();
                // Keeps lectures the user can access, plus lectures with PurchaseState 2 even
                // without access. Example: of NoAccess with state 0, NoAccess with state 2, and
                // accessible with state 0, the last two remain.
                lectures = lectures?.Where(l => l.AccessStatus != MyLibraryModels.LectureAccessStatus.NoAccess || l.PurchaseState == 2).ToList();

                // Recorded before any skips, so virtual playlists store the filtered count.
                lecturesCountDownload = lectures.Count;

                if (lectures?.Count > 0)
                {
                    MessagingCenter.Send<PlayListViewModel, List<object>>(this, Constants.kInititalizePlaylistDownload, new List<object>() { playList.playListID });
                    await Utility.HideLoadingPage();
                    
                    // Old link rows for this playlist are dropped first, so the rows written below
                    // are the only ones.
                    await App.Database.DeletePlayListLectureAsync(playList.playListID);
                    // The list is non-empty here, so First cannot throw. The customer id comes
                    // from the first lecture.
                    playList.CustomerId = lectures.First().CustomerId;
                    playList.isDownloading = true;

                    if (playListVM.isVirtualPlaylist(playList))
                    {
                        playList.lectureCount = lecturesCountDownload;
                    }

                    // The save must report exactly 1 row; any other result aborts the run through
                    // the catch.
                    var isListSaved = await App.Database.SavePlayListAsync(playList);
                    if (isListSaved != 1)
                    {
                        throw new Exception(AppResource.SystemSomethingWrongMessage);
                    }
                    
                    // Example: 5 lectures, none stored yet, where one has no audio info and one id
                    // appears twice, give 5 − 1 − 1 = 3.
                    lecturestoDownload = lectures.Count;
                    // Counts lectures that need a transfer, repeats included. While the loop is
                    // still queueing, the first maxParallelism of them start a transfer.
                    int counter = 0;
                    // Ids queued in this run, so a lecture listed twice is fetched only once.
                    List<int> duplicateFinder = new List<int>();
                    foreach (var lecture in lectures)
                    {
                        // A cancel during the loop stops the queueing, and the block after the
                        // loop removes what was stored.
                        if (!isDownloadInProgress)
                            break;
                        DownloadLectureAudio downloadLectureInfo = await playListVM.GetDownloadLectureAudio(lecture.LectureId);

                        // A lecture with no audio info is skipped, and the expected total drops
                        // by one so completion can still be reached.
                        if (downloadLectureInfo == null)
                            lecturestoDownload--;
                        if (downloadLectureInfo != null)
                        {
                            var playListLectureObj = new PlaylistModels.PlayListLecture()
                            {
                                LectureId = lecture.LectureId,
                                playListID = playList.playListID
                            };
                            // A link row is saved for every lecture that has audio info, stored or
                            // not, so the playlist refers to all of them.
                            var isSavedAudio = await App.Database.SavePlayListLectureAsync(playListLectureObj);
                            if (isSavedAudio != 1)
                            {
                                throw new Exception(AppResource.SystemSomethingWrongMessage);
                            }
                            // A lecture already in the database is not fetched again. It counts as
                            // done at once.
                            var dbLecture = await App.Database.GetLectureAsyncById(lecture.LectureId);
                            if (dbLecture == null)
                            {
                                counter++;
                                if (duplicateFinder.Contains(lecture.LectureId))
                                {
                                    lecturestoDownload--;
                                    continue;
                                }
                                duplicateFinder.Add(lecture.LectureId);

                                downloadUrls.Enqueue(downloadLectureInfo.privateUrl);
                                lectureItems.Add(downloadLectureInfo.privateUrl, lecture);
                                // Example with maxParallelism 1: the first lecture queued starts a
                                // transfer at counter 1, and later ones only queue. Once
                                // isCurentDownloadCompete is set, every queued lecture calls
                                // downloadFile.
                                if (counter <= maxParallelism || isCurentDownloadCompete)
                                {
                                    // downloadFile returns once the transfer has started, so the
                                    // loop goes on queueing.
                                    downloadFile();
                                }
                            }
                            else {
                                // The progress message carries the playlist id and the expected
                                // total.
                                downloadedLectures.Add(lecture.LectureId);
                                MessagingCenter.Send<PlayListViewModel, List<object>>(this, Constants.kUpdateProgressForFileAlreadyDownloaded, new List<object>() { playList.playListID, lecturestoDownload });
                            }
                        }

                    }
                    // A cancel seen here removes what this run stored so far, also when no transfer was left to cancel.
                    if (!isDownloadInProgress)
                    {
                        await deletePlaylistDownload(playList.playListID);
                        return;
                    }
                    // Starts a transfer if a pooled client is free. With nothing queued, it checks
                    // for completion instead, which covers playlists whose lectures were all
                    // stored already.
                    downloadFile();
                }
                else
                {
                    {
                        // No accessible lectures: the claim is released and playList cleared
                        // before the alert, and nothing was stored.
                        isDownloadInProgress = false;
                        MessagingCenter.Send<PlayListViewModel, List<object>>(this, Constants.kResetPlaylistDownloadCommand, new List<object>() { playList.playListID });
                        playList = null;
                        await Utility.HideLoadingPage();
                        await Application.Current.MainPage.DisplayAlert(AppResource.SystemAlert, AppResource.PlaylistNoCoursesAvailableForDownloadMessage, AppResource.SystemOK);
                    }
                }
            }
            catch (Exception ex)
            {
                await Utility.HideLoadingPage();
                handleCancelDownload();
                ex.AnalyticsLogError("Error while downloading Playlist.");
            }
        }

        /// <summary>
        /// Failure path shared by the download steps. It resets the run's state, tells the views
        /// the download was cancelled, removes what was stored for the playlist and shows a generic
        /// error. It leaves the pooled WebClients as they are.
        /// </summary>
        private async void handleCancelDownload()
        {
            try
            {
                isDownloadInProgress = false;
                downloadUrls.Clear();
                lectureItems.Clear();
                downloadedLectures.Clear();
                lecturestoDownload = 0;

                MessagingCenter.Send<PlayListViewModel, List<object>>(this, Constants.kPlaylistDownloadCancelled, new List<object>() { playList.playListID });

                await deletePlaylistDownload(playList.playListID);
                // playList is cleared only after the removal, which needs its id.
                playList = null;
                await Application.Current.MainPage.DisplayAlert(AppResource.SystemAlert, AppResource.SystemSomethingWrongMessage , AppResource.SystemOK);
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while handling cancelling downloading Playlist.");
            }
        }

        /// <summary>
        /// Moves the queue forward by one step. It starts the next transfer on a free pooled
        /// client, or, when the queue is empty, decides whether the run is complete and marks the
        /// playlist downloaded. It is called from the lecture loop, after that loop, and from each
        /// completed transfer.
        /// </summary>
        private async void downloadFile()
        {
            try
            {
                // After a cancel no transfer starts, and what a file finished meanwhile stored is removed.
                if (!isDownloadInProgress)
                {
                    await deletePlaylistDownload(playList.playListID);
                    return;
                }
                if (downloadUrls.Any())
                {
                    // When no client is free the URL stays queued, and the busy client's
                    // completion handler calls this method again.
                    var client = fetchWebClient();
                    if (client == null)
                        return;

                    string downloadUrl;
                    downloadUrls.TryDequeue(out downloadUrl);

                    // The lecture behind the URL gives the file name, <lectureId> plus
                    // kAudioFileFormat, under kLocalAudioPath.
                    var downloadedFilename = lectureItems[downloadUrl];
                    int lectureId = downloadedFilename.LectureId;
                    var fileName = lectureId.ToString() + Constants.kAudioFileFormat;
                    var path = Path.Combine(Constants.kLocalAudioPath, fileName);
                    // The completed handler detaches itself when it runs, so each transfer fires
                    // it once. The progress handler stays attached.
                    client.DownloadFileCompleted += client_DownloadFileCompleted;
                    client.DownloadProgressChanged += client_DownloadProgressChanged;
                    // WebClient appends QueryString to the request URL. The lecture id replaces
                    // the previous transfer's id, so the completion handler can tell which lecture
                    // finished.
                    client.QueryString.Remove("lectureId");
                    client.QueryString.Add("lectureId", lectureId.ToString());
                    client.DownloadFileAsync(new Uri(downloadUrl), path);
                }
                else
                {
                    // From now on each newly queued lecture starts a transfer directly.
                    isCurentDownloadCompete = true;
                    // Example: 4 lectures expected and 4 ids in the bag means the run is complete
                    // at once. With 3 ids, the local database is asked whether enough rows exist.
                    var isDownloadCompleted = downloadedLectures.Count == lecturestoDownload;
                    if (!isDownloadCompleted)
                    {
                        isDownloadCompleted = await checkLocalDBForDownloadComplete(lecturestoDownload, playList.playListID);
                    }

                    // If neither check passes, nothing more happens here, and the run waits for a
                    // transfer still active to call back.
                    if (isDownloadCompleted)
                    {
                        isDownloadInProgress = false;
                        downloadUrls.Clear();
                        lectureItems.Clear();
                        downloadedLectures.Clear();
                        lecturestoDownload = 0;

                        playList.isDownloading = false;
                        playList.isDownloaded = true;

                        // Virtual playlists keep the count from before any skips.
                        if (playListVM.isVirtualPlaylist(playList))
                        {
                            playList.lectureCount = lecturesCountDownload;
                        }

                        var isListSaved = await App.Database.SavePlayListAsync(playList);
                        if (isListSaved != 1)
                        {
                            throw new Exception(AppResource.SystemSomethingWrongMessage);
                        }
                        await Utility.ShortAlert(AppResource.SystemDownloadCompleteMessage, shortAlertDelay);
                        if (DeviceInfo.Platform == DevicePlatform.iOS)
                        {
                            await Task.Delay(shortAlertDelay * activityIndicatorDelay);
                        }
                        // Tells the views this playlist is fully downloaded, before any refresh of
                        // the tab.
                        MessagingCenter.Send<PlayListViewModel, List<object>>(this, Constants.kUpdateProgressForPlaylistDownloaded, new List<object>() { playList.playListID });
                        if (selectedPlaylistGroupType != PlaylistModels.PlaylistGroupType.selfmanagedPlaylists && selectedPlaylistGroupType != PlaylistModels.PlaylistGroupType.archivedPlaylists && selectedPlaylistGroupType != PlaylistModels.PlaylistGroupType.ByBelneLioGroup)
                        {
                            MessagingCenter.Send(this, Constants.kRefreshPlaylist);
                        }
                        // Clearing playList ends the run for this instance. The flag was released
                        // above.
                        playList = null;
                    }
                }
            }
            catch (Exception ex)
            {
                handleCancelDownload();
                ex.AnalyticsLogError("Error while downloading file in Playlist.");
            }


        }

        /// <summary>
        /// The run counts as complete when the stored playlist has at least lectureCount link rows
        /// and at least lectureCount of those lectures are stored. Example: count 3, 4 link rows
        /// and 3 stored lectures give true; 2 stored lectures give false. A count of 0 returns
        /// false.
        /// </summary>
        private async Task<bool> checkLocalDBForDownloadComplete(int lectureCount, int playlistId)
        {
            if (lectureCount == 0)
            {
                return false;
            }
            // This local playList hides the field; it is used only to check that the row exists.
            var playList = await App.Database.GetPlayListAsyncById(playlistId);
            if (playList == null)
            {
                return false;
            }
            else
            {
                var playlistLectures = await App.Database.GetPlayListLecturesAsyncByPlaylistId(playlistId);

                // A null result from the database, or too few rows, gives false.
                if (playlistLectures != null && playlistLectures.Count >= lectureCount)
                {
                    List<int> lectureIds = new List<int>();
                    playlistLectures.ForEach(pl => lectureIds.Add(pl.LectureId));

                    var lectures = await App.Database.GetLectureAsyncByIds(lectureIds);

                    if (lectures != null && lectures.Count >= lectureCount)
                    {
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Returns an idle pooled client, or creates one while the pool is empty or smaller than
        /// maxParallelism. It returns null when the pool is full and every client is busy. Example
        /// with maxParallelism 1: the first call creates the pool and a client, and while that
        /// client transfers, the next call gets null.
        /// </summary>
        private WebClient fetchWebClient()
        {
            try
            {
                WebClient wc = null;
                if (webClients == null)
                {
                    wc = new WebClient();
                    webClients = new ConcurrentBag<WebClient>();
                    webClients.Add(wc);
                    return wc;
                }
                wc = webClients.FirstOrDefault(w => !w.IsBusy);
                if (wc != null)
                {
                    return wc;
                }
                if (webClients.Count < maxParallelism)
                {
                    wc = new WebClient();
                    webClients.Add(wc);
                    return wc;
                }
                return null;
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while fetching web client in Playlist.");
                return null;
            }
        }

        /// <summary>
        /// Runs when a transfer ends. On success it marks the lecture downloaded, saves it, saves
        /// the playlist's progress and date, counts the lecture and calls downloadFile for the next
        /// URL. A transfer error is rethrown into the catch, which cancels the run.
        /// </summary>
        async void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                ((WebClient)sender).DownloadFileCompleted -= client_DownloadFileCompleted;
                // A cancelled transfer removes everything stored for the playlist, not only the
                // current file; so does one that finished as the cancel came (the cancel cleared its lecture).
                if (e.Cancelled || !isDownloadInProgress)
                {
                    await deletePlaylistDownload(playList.playListID);
                    return;
                }
                if (e.Error != null)
                {
                    throw (e.Error);
                }

                // Reads back the lecture id that downloadFile set, and finds the lecture by
                // searching lectureItems' values.
                var lectureID = ((WebClient)sender).QueryString["lectureId"];
                var lectureObj = lectureItems.Values.FirstOrDefault(l => l.LectureId == int.Parse(lectureID));

                // Before the save, ID is set to 0 and PlaylistID is cleared. The file name matches
                // the one downloadFile wrote.
                lectureObj.ID = 0;
                lectureObj.LocalAudioFilename = lectureID + Constants.kAudioFileFormat;
                lectureObj.isDownloading = false;
                lectureObj.isDownloaded = true;
                lectureObj.PlaylistID = null;

                await UtilityExtension.LoadLibraryProperties(lectureObj);
                var isDownloaded = await App.Database.SaveLectureAsync(lectureObj);
                // A cancel may remove the rows while they are saved; downloadFile then removes the rest.
                if (isDownloaded != 1 && isDownloadInProgress)
                {
                    throw new Exception("Error while saving audio in local storage");
                }

                // The progress comes from the last value the view reported, not from this event.
                playList.downLoadProgress = _currentDownloadProgress;
                playList.DownloadedDate = DateTime.Now;

                if (playListVM.isVirtualPlaylist(playList))
                {
                    playList.lectureCount = lecturesCountDownload;
                }

                // The same 1-row rule applies as for the lecture save, but it is skipped once a
                // cancel has cleared the flag.
                var isListSaved = await App.Database.SavePlayListAsync(playList);

                if (isListSaved != 1 && isDownloadInProgress)
                {
                    throw new Exception(AppResource.SystemSomethingWrongMessage);
                }
                // The lecture is counted only after both saves, so the completion check in
                // downloadFile reflects stored lectures.
                downloadedLectures.Add(int.Parse(lectureID));

                // Chains the next transfer. With one client, this is how the queue drains.
                downloadFile();
            }
            catch (Exception ex)
            {
                handleCancelDownload();
                ex.AnalyticsLogError("Error while completing file download in Playlist.");
            }
        }

        /// <summary>
        /// Saves a queued lecture with download flags taken from isDownloading: true stores it as
        /// downloading, false as downloaded. A failed save shows an alert and cancels the run.
        /// </summary>
        async void saveLectureinDB(int lectureId, bool isDownloading)
        {

            try
            {
                var lectureObj = lectureItems.Values.FirstOrDefault(l => l.LectureId == lectureId);
                lectureObj.ID = 0;
                lectureObj.LocalAudioFilename = lectureId.ToString() + Constants.kAudioFileFormat;
                lectureObj.isDownloading = isDownloading;
                lectureObj.isDownloaded = !isDownloading;
                lectureObj.PlaylistID = null;
                var isDownloaded = await App.Database.SaveLectureAsync(lectureObj);

                if (isDownloaded != 1)
                {
                    throw new Exception("Error while saving audio in local storage");
                }

            }
            catch (Exception ex)
            {
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                handleCancelDownload();
                ex.AnalyticsLogError("Error while saving Playlist Lecture to DB.");
            }
        }
        /// <summary>
        /// Entry point of the progress thread. The argument is the list built in
        /// client_DownloadProgressChanged, and it is sent on unchanged.
        /// </summary>
        private void NotifyProgressDownload(object lists)
        {
            MessagingCenter.Send<PlayListViewModel, List<object>>(this, Constants.kUpdateIncrementalProgressForPlaylist, lists as List<object>);
        }
        /// <summary>
        /// Reports only on multiples of 10 percent, and only when no earlier progress thread is
        /// still alive. Example: ticks at 37, 40, 40 and 50 give at most one message each for 40
        /// and 50.
        /// </summary>
        void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                if (e.ProgressPercentage % 10 == 0)
                {
                    if (BackgroundThread == null || !BackgroundThread.IsAlive)
                    {
                        BackgroundThread = new System.Threading.Thread(NotifyProgressDownload);
                        // Payload: playlist id, percent of the current file, lectures done and
                        // lectures expected.
                        BackgroundThread.Start(new List<object>() { playList.playListID, e.ProgressPercentage, downloadedLectures.Count, lecturestoDownload });
                    }
                }
            }
            catch (Exception ex)
            {
                handleCancelDownload();
                ex.AnalyticsLogError("Error while playlist download progress is changed");
            }
        }


        /// <summary>
        /// Fetches one tab's playlists for this app. Any failure is logged and an empty
        /// PlaylistGroup is returned instead of an exception.
        /// </summary>
        public async Task<PlaylistModels.PlaylistGroup> fetchePlaylistsOfType(PlaylistModels.PlaylistGroupType pltype)
        {
            try
            {
                return await _mobileApi.GetsPlaylistsByType(pltype, AppManager.Instance.AppName);
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error fetching playlist by type");
                return new PlaylistModels.PlaylistGroup();
            }
        }

        /// <summary>
        /// Same as fetchePlaylistsOfType, but the request also passes the user's profile specialty.
        /// </summary>
        public async Task<PlaylistModels.PlaylistGroup> fetcheBelneLioPlaylists(PlaylistModels.PlaylistGroupType pltype)
        {
            try
            {
                string userProfile = await ProfileManager.Instance.GetUserProfileSpecialty();
                return await _mobileApi.GetsBelneLioPlaylists(pltype,userProfile, AppManager.Instance.AppName);
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error fetching ByBelnelio playlists");
                return new PlaylistModels.PlaylistGroup();
            }
        }

        /// <summary>
        /// Loads the tab list and the playlists stored locally, then calls downloadCB. A failure
        /// shows an alert and is logged, and the callback still runs afterwards.
        /// </summary>
        public async void fetchPlaylistData(PlaylistsDownloadCallBack downloadCB)
        {
            try
            {
                if (InternetConnectivity.Instance.IsConnected)
                {
                    playlistTabs = await _mobileApi.GetAllPlaylistTabs();
                }
                else 
                {
                    // Without a connection only the downloaded tab is offered.
                    playlistTabs = new List<PlaylistResponses.PlaylistTabsDisplay>();
                    var tab = new PlaylistResponses.PlaylistTabsDisplay();
                    tab.playlistType = PlaylistModels.PlaylistGroupType.downloaded;
                    playlistTabs.Add(tab);
                }
                PlaylistGroup = new PlaylistModels.PlaylistGroup();
                PlaylistGroup.downloadedPlaylists = await App.Database.GetPlaylistsAsync();
            }
            catch (Exception ex)
            {
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                ex.AnalyticsLogError("Error while fetching Playlists Data");
            }

            // Checked outside the try, so a value kept from an earlier call also counts as
            // success.
            if (playlistTabs != null)
            {
                downloadCB.Invoke(this, true);
            }
            else
            {
                await Utility.ShortAlert(AppResource.PlaylistUnableToFetchMessage);
                downloadCB.Invoke(this, false);
            }
        }

        /// <summary>
        /// Removes a playlist's offline copy: first the stored lectures it links, then its link
        /// rows, then the playlist row. The rows are deleted only after the lecture deletion
        /// reports success; otherwise an alert shows and false is returned. The removal handler,
        /// deletePlaylist and the cancel paths all call it.
        /// </summary>
        public async Task<bool> deletePlaylistDownload(int playlistId)
        {
            try
            {
                // With no link rows the id list is empty and is passed on as it is.
                var lectureIds = (await App.Database.GetPlayListLecturesAsyncByPlaylistId(playlistId)).Select(pl => pl.LectureId).ToList();
                var isDeleteLectureDownload = await LectureGroup.DeleteMultipleDownloadedLectures(lectureIds);
                if (isDeleteLectureDownload)
                {
                    await App.Database.DeletePlayListLectureAsync(playlistId);
                    await App.Database.DeletePlaylist(playlistId);
                    return true;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.SystemAlert, AppResource.LecturesDeletionErrorMessage, AppResource.SystemOK);
                    return false;
                }
            }
            catch (Exception ex)
            {
                await Utility.ShortAlert(AppResource.PlaylistUnableToDeleteDownloadMessage);
                ex.AnalyticsLogError("Error while deleting Playlists Download");
                return false;
            }
        }

        /// <summary>
        /// Same removal as the id overload, but it first looks the playlist up by name.
        /// </summary>
        public async Task<bool> deletePlaylistDownload(string playlistName)
        {
            try
            {
                var playlist = await App.Database.GetPlayListAsyncByName(playlistName);

                // A name with no stored playlist counts as success, since there is nothing to
                // remove.
                if (playlist == null)
                {
                    return true;
                }

                var lectureIds = (await App.Database.GetPlayListLecturesAsyncByPlaylistId(playlist.playListID)).Select(pl => pl.LectureId).ToList();
                var isDeleteLectureDownload = await LectureGroup.DeleteMultipleDownloadedLectures(lectureIds);
                if (isDeleteLectureDownload)
                {
                    await App.Database.DeletePlayListLectureAsync(playlist.playListID);
                    await App.Database.DeletePlaylist(playlist.playListID);
                    return true;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.SystemAlert, AppResource.LecturesDeletionErrorMessage, AppResource.SystemOK);
                    return false;
                }
            }
            catch (Exception ex)
            {
                await Utility.ShortAlert(AppResource.PlaylistUnableToDeleteDownloadMessage);
                ex.AnalyticsLogError("Error while deleting Playlists Download");
                return false;
            }
        }

        /// <summary>
        /// Shows the server's message from a refused call's body, or the fallback when the body holds none.
        /// </summary>
        private async Task showApiErrorMessage(string content, string fallbackMessage)
        {
            PlaylistResponses.PlaylistResult apiResult = null;
            try
            {
                // A body that fails to deserialize is logged, and the alert still shows with the
                // fallback text.
                apiResult = JsonConvert.DeserializeObject<PlaylistResponses.PlaylistResult>(content);
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while reading Playlist API error response");
            }
            await Utility.ShortAlert(apiResult?.Message ?? fallbackMessage);
        }

        /// <summary>
        /// Archives the playlist on the server. A reply with Success false shows the server's
        /// message. A refused HTTP call (Refit.ApiException) shows the message from its body. Any
        /// other failure shows the archive error.
        /// </summary>
        private async void archivePlaylist(int playlistId)
        {
            try
            {
                var response = await _mobileApi.ArchivePlaylist(playlistId);
                if (response.Success)
                {
                    await Utility.ShortAlert(AppResource.PlaylistArchiveMessage, shortAlertDelay);
                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        await Task.Delay(shortAlertDelay * activityIndicatorDelay);
                    }
                    MessagingCenter.Send(this, Constants.kRefreshPlaylist);
                    Analytics.TrackEvent("PlayList_ArchivePlaylist", null);
                }
                else
                {
                    await Utility.ShortAlert(response.Message);
                }
            }
            catch (Refit.ApiException ex)
            {
                await showApiErrorMessage(ex.Content, AppResource.PlaylistUnableToArchiveMessage);
            }
            catch (Exception ex)
            {
                await Utility.ShortAlert(AppResource.PlaylistUnableToArchiveMessage);
                ex.AnalyticsLogError("Error while archiving Playlist");
            }
        }

        /// <summary>
        /// Reverses archiving. It handles replies and errors the same way archivePlaylist does, but
        /// with the generic error text.
        /// </summary>
        private async void unArchivePlaylist(int playlistId)
        {
            try
            {
                var response = await _mobileApi.UnArchivePlaylist(playlistId);
                if (response.Success)
                {
                    await Utility.ShortAlert(AppResource.PlaylistRemoveArchiveMessage, shortAlertDelay);
                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        await Task.Delay(shortAlertDelay * activityIndicatorDelay);
                    }
                    MessagingCenter.Send(this, Constants.kRefreshPlaylist);
                }
                else
                {
                    await Utility.ShortAlert(response.Message);
                }
            }
            catch (Refit.ApiException ex)
            {
                await showApiErrorMessage(ex.Content, AppResource.SystemSomethingWrongMessage);
            }
            catch (Exception ex)
            {
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                ex.AnalyticsLogError("Error while unarchiving Playlist");
            }
        }

        /// <summary>
        /// Deletes the playlist on the server first. Only after that succeeds is the offline copy
        /// removed, and the success alert follows whatever that removal returns.
        /// </summary>
        private async void deletePlaylist(int playlistId)
        {
            try
            {
                var response = await _mobileApi.DeletePlaylist(playlistId);
                if (response.Success)
                {
                    await deletePlaylistDownload(playlistId);
                    await Utility.ShortAlert(AppResource.PlaylistDeleteMessage, shortAlertDelay);
                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        await Task.Delay(shortAlertDelay * activityIndicatorDelay);
                    }
                    MessagingCenter.Send(this, Constants.kRefreshPlaylist);
                    Analytics.TrackEvent("PlayList_DeletePlaylist", null);
                }
                else
                {
                    await Utility.ShortAlert(response.Message);
                }
            }
            catch (Refit.ApiException ex)
            {
                await showApiErrorMessage(ex.Content, AppResource.SystemSomethingWrongMessage);
            }
            catch (Exception ex)
            {
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                ex.AnalyticsLogError("Error while deleting Playlist");
            }
        }

        /// <summary>
        /// Creates an empty playlist: the request gets an empty lecture list and false as its third
        /// argument. An empty name is refused before any call; a null name throws and shows the
        /// generic error.
        /// </summary>
        private async void createPlaylist(string playlistName)
        {
            try
            {
                if (playlistName.Length == 0)
                {
                    await Utility.ShortAlert(AppResource.PlaylistEnterPlaylistName);
                    return;
                }
                List<int> lectureIds = new List<int>();
                PlaylistRequest.CreatePlaylistRequest request = new PlaylistRequest.CreatePlaylistRequest(playlistName, lectureIds, false);

                var response = await _mobileApi.CreatePlaylist(request);
                if (response.Success)
                {
                    await Utility.ShortAlert(AppResource.PlaylistCreateNewMessage, shortAlertDelay);
                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        await Task.Delay(shortAlertDelay * activityIndicatorDelay);
                    }
                    MessagingCenter.Send(this, Constants.kRefreshPlaylist);
                    Analytics.TrackEvent("PlayList_CreatePlaylist", null);
                }
                else
                {
                    await Utility.ShortAlert(response.Message);
                }
            }
            catch (Refit.ApiException ex)
            {
                await showApiErrorMessage(ex.Content, AppResource.SystemSomethingWrongMessage);
            }
            catch (Exception ex)
            {
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                ex.AnalyticsLogError("Error while creating Playlist");
            }
        }

        /// <summary>
        /// names holds [current name, new name]. An unchanged name or an empty new name is refused
        /// locally, before any call. Example: ["Cardio", "Cardio"] shows the same-name alert. An
        /// array with fewer than two items lands in the generic error.
        /// </summary>
        private async void editPlaylist(string[] names)
        {
            try
            {
                if (names[0] == names[1])
                {
                    await Utility.ShortAlert(AppResource.PlaylistSameNameProvidedMessage);
                    return;
                }
                if (names[1].Length == 0)
                {
                    await Utility.ShortAlert(AppResource.PlaylistNameNotEmptyMessage);
                    return;
                }
                PlaylistRequest.EditPlaylistRequest request = new PlaylistRequest.EditPlaylistRequest(names[0], names[1]);
                var response = await _mobileApi.EditPlaylist(request);
                if (response.Success)
                {
                    await Utility.ShortAlert(AppResource.PlaylistEditNameMessage, shortAlertDelay);
                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        await Task.Delay(shortAlertDelay * activityIndicatorDelay);
                    }
                    MessagingCenter.Send(this, Constants.kRefreshPlaylist);
                }
                else
                {
                    await Utility.ShortAlert(response.Message);
                }
            }
            catch (Refit.ApiException ex)
            {
                await showApiErrorMessage(ex.Content, AppResource.SystemSomethingWrongMessage);
            }
            catch (Exception ex)
            {
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                ex.AnalyticsLogError("Error while editing Playlist");
            }
        }
    }
}
