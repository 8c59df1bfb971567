/*
 * Renders one playlist row in a list and keeps its download indicator in step with download work
 * driven elsewhere. The cell learns which playlist it shows from its binding context, and takes
 * the current playlist group from a message sent by PlayListsPage. It listens for download
 * progress messages from PlayListViewModel and acts only on those whose first argument matches its
 * own playlist ID. Taps on the icon, the progress circle, the overflow menu and the play button
 * are turned into messages or into playback. Two in-flight flags stop repeated taps from sending
 * duplicate download or cancel requests until a matching message clears them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ApiSDK.Playlists.Models;
using NorveLix.Interfaces;
using NorveLix.Models;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Utils;
using NorveLix.ViewModels;
using NorveLix.Views.ActionSheet;
using NorveLix.Views.MainContent.Playlists;
using NorveLix.Views.Player;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using MediaManager;
using Syncfusion.ListView.XForms;
using ApiSDK;

namespace NorveLix.Views.Cells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlaylistView : ViewCell
    {
        /// <summary>
        /// Kept per cell; its IsDownloaded flag decides which overflow options appear and whether a
        /// download tap is ignored.
        /// </summary>
        public PlayListViewViewModel ViewModel = new PlayListViewViewModel();
        public OverflowActionSheet OverflowActionSheet = new OverflowActionSheet();
        /// <summary>
        /// Set only by the "Playlist Group Type Changed" message, so until that message arrives the
        /// overflow menu is built for the enum's default value.
        /// </summary>
        PlaylistGroupType selectedPlaylistGroupType;
        const string Cancel = "Cancel";
        const string AddLectures = "Add Lectures";
        const string EditName = "Edit Name";
        const string ReorderPlaylist = "Reorder Playlist";
        const string Download = "Download";
        const string RemoveDownload = "Remove Download";
        const string ArchivePlaylist = "Archive Playlist";
        const string UnArchivePlaylist = "Remove Archive";
        const string DeletePlaylist = "Delete Playlist";
        const string Delete = "Delete";
        /// <summary>
        /// Set when a download or cancel request is sent and cleared only by the reply messages
        /// handled in the constructor, so repeated taps in between send nothing.
        /// </summary>
        bool isDownloadCommandExecuting;
        bool isCancelCommandExecuting;
        /// <summary>
        /// Refreshed from the binding context; every message handler compares its playListID
        /// against the ID in the message, so it must be set before those handlers can match.
        /// </summary>
        PlayList playList;

        /// <summary>
        /// Registers every message handler with this cell as the subscriber and wires the two tap
        /// gestures and the binding-context hook. Each download handler reads arg[0] as a playlist
        /// ID and ignores messages for other playlists.
        /// </summary>
        public PlaylistView()
        {
            InitializeComponent();
            // The created date is shown only for the MyPlaylists group and hidden for any other
            // group.
            MessagingCenter.Subscribe<PlayListsPage, PlaylistGroupType>(this, "Playlist Group Type Changed", (sender, selectedPlaylistGroup) =>
            {
                if (selectedPlaylistGroup != PlaylistGroupType.MyPlaylists)
                {
                    createdDate.IsVisible = false;
                }
                else
                {
                    createdDate.IsVisible = true;
                }
                selectedPlaylistGroupType = selectedPlaylistGroup;
            });

            // Clears the download guard without touching the UI, so the next tap on the download
            // icon can send a new request.
            MessagingCenter.Subscribe<PlayListViewModel, List<object>>(this, Constants.kResetPlaylistDownloadCommand, async (sender, arg) =>
            {
                try
                {
                    if (arg != null && arg.Count == 1 && arg[0] is int && playList.playListID == (int)arg[0])
                    {
                        isDownloadCommandExecuting = false;
                    }
                }
                catch (Exception ex)
                {
                    UtilityExtension.AnalyticsLogError(ex, "Error while playlist download reset");
                }
            });

            // Two ints are expected: the playlist ID and the number of lectures to download. Each
            // message adds one lecture's share of the total, for example 4 lectures adds 25 per
            // message, so four messages reach 100.
            MessagingCenter.Subscribe<PlayListViewModel, List<object>>(this, Constants.kUpdateProgressForFileAlreadyDownloaded, async (sender, arg) =>
            {
                try
                {
                    if (arg != null && arg.Count == 2 && arg[0] is int && arg[1] is int && playList.playListID == (int)arg[0])
                    {
                        int lecturestoDownloadCount = (int)arg[1];
                        // Rounded to two places, so with 3 lectures each step is 33.33 and three
                        // steps give 99.99 rather than 100.
                        var incrementProgress = Math.Round(100.0 / lecturestoDownloadCount, 2);
                        if (double.IsNaN(incrementProgress))
                        {
                            return;
                        }

                        DownloadCircleProgress.Progress = DownloadCircleProgress.Progress + incrementProgress;
                        // The new total is broadcast with this cell as sender so other views can
                        // show the same progress.
                        MessagingCenter.Send(this, Constants.kCurrentDownloadProgress, DownloadCircleProgress.Progress);
                    }
                }
                catch (Exception ex)
                {
                    UtilityExtension.AnalyticsLogError(ex, "Error while updating progress for already downloaded playlist");
                }
            });

            // Unlike the other handlers this one updates the UI inside BeginInvokeOnMainThread, so
            // the work runs on the main thread whatever thread sent the message.
            MessagingCenter.Subscribe<PlayListViewModel, List<object>>(this, Constants.kUpdateIncrementalProgressForPlaylist, (sender, arg) =>
            {
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        // The four ints are the playlist ID, the current file's percent, the count
                        // of lectures already downloaded and the total to download.
                        if (arg != null && arg.Count == 4 && arg[0] is int && arg[1] is int && arg[2] is int && arg[3] is int && playList.playListID == (int)arg[0])
                        {
                            int currentFileDownloadProgress = (int)arg[1];
                            int downloadedLecturesCount = (int)arg[2];
                            int lecturestoDownloadCount = (int)arg[3];

                            double progressValue = DownloadProgress(currentFileDownloadProgress, downloadedLecturesCount, lecturestoDownloadCount);
                            // A value lower than what is shown is dropped, so the circle never
                            // moves backward, for example when an already-downloaded increment has
                            // pushed it ahead.
                            if (DownloadCircleProgress.Progress > progressValue)
                            {
                                return;
                            }

                            // If both the downloaded count and the total are zero, 0 times (100 /
                            // 0) is NaN, and the progress is left unchanged.
                            if (double.IsNaN(progressValue))
                            {
                                return;
                            }
                            DownloadCircleProgress.Progress = progressValue;
                            MessagingCenter.Send(this, Constants.kCurrentDownloadProgress, DownloadCircleProgress.Progress);
                        }
                    }
                    catch (Exception ex)
                    {
                        UtilityExtension.AnalyticsLogError(ex, "Error while progressing incrementally in Playlists");
                    }
                });

            });

            // After the playlist's download is deleted, the cell returns to its not-downloaded
            // icon and accepts a new download tap.
            MessagingCenter.Subscribe<PlayListViewModel, List<object>>(this, Constants.kPlaylistdownloadDeleted, async (sender, arg) =>
            {
                try
                {
                    if (arg != null && arg.Count == 1 && arg[0] is int && playList.playListID == (int)arg[0])
                    {
                        InitializeRemoveDownloadUI();

                        isDownloadCommandExecuting = false;

                    }
                }
                catch (Exception ex)
                {
                    UtilityExtension.AnalyticsLogError(ex, "Error while initializing remove Playlist download UI");
                }

            });

            // Switches the cell into its downloading state with the circle reset to zero.
            MessagingCenter.Subscribe<PlayListViewModel, List<object>>(this, Constants.kInititalizePlaylistDownload, async (sender, arg) =>
            {
                try
                {
                    if (arg != null && arg.Count == 1 && arg[0] is int && playList.playListID == (int)arg[0])
                    {
                        InitializeDownloadUI();
                    }
                }
                catch (Exception ex)
                {
                    UtilityExtension.AnalyticsLogError(ex, "Error while initializing Playlist download UI");
                }
            });

            // Download finished: shows the downloaded icon, marks the view model as downloaded and
            // clears the guard.
            MessagingCenter.Subscribe<PlayListViewModel, List<object>>(this, Constants.kUpdateProgressForPlaylistDownloaded, async (sender, arg) =>
            {
                try
                {
                    if (arg != null && arg.Count == 1 && arg[0] is int && playList.playListID == (int)arg[0])
                    {
                        ResetDownloadUI();

                        isDownloadCommandExecuting = false;
                    }
                }
                catch (Exception ex)
                {
                    UtilityExtension.AnalyticsLogError(ex, "Error while resetting Playlist download UI");
                }
            });

            // The UI goes back to not-downloaded at once, but both guards stay set for another
            // second.
            MessagingCenter.Subscribe<PlayListViewModel, List<object>>(this, Constants.kPlaylistDownloadCancelled, async (sender, arg) =>
            {
                try
                {
                    if (arg != null && arg.Count == 1 && arg[0] is int && playList.playListID == (int)arg[0])
                    {
                        InitializeRemoveDownloadUI();

                        // Returning false makes the timer fire only once; until it does, taps on
                        // both the icon and the circle are ignored.
                        Device.StartTimer(TimeSpan.FromMilliseconds(1000), () =>
                        {
                            isDownloadCommandExecuting = false;
                            isCancelCommandExecuting = false;
                            return false;
                        });
                    }
                }
                catch (Exception ex)
                {
                    UtilityExtension.AnalyticsLogError(ex, "Error while initializing cancel Playlist download UI");
                }

            });

            // Tapping the download image starts a download, while tapping the progress circle,
            // visible only during a download, cancels it.
            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += async (s, e) =>
            {
                downloadBtnTapped();
            };

            TapGestureRecognizer tapGestureRecognizerCancel = new TapGestureRecognizer();
            tapGestureRecognizerCancel.Tapped += async (s, e) =>
            {
                downloadCancelTapped();
            };

            DownloadImgBtn.GestureRecognizers.Add(tapGestureRecognizer);
            DownloadCircleProgress.GestureRecognizers.Add(tapGestureRecognizerCancel);

            // Hooked on the inner View, so playList and the icon state are recomputed each time a
            // different playlist is bound to this cell.
            this.View.BindingContextChanged += View_BindingContextChanged;
        }

        /// <summary>
        /// Sends the cancel request with the whole PlayList at most once; the guard is cleared only
        /// by the timer started in the cancelled-message handler.
        /// </summary>
        void downloadCancelTapped()
        {
            try
            {
                if (!isCancelCommandExecuting)
                {
                    isCancelCommandExecuting = true;

                    MessagingCenter.Send(this, Constants.kDownloadPlaylistCancelled, playList);
                }
            }
            catch (Exception ex)
            {
                UtilityExtension.AnalyticsLogError(ex, "Error while download plauylist cancel tapped");
            }
        }

        /// <summary>
        /// Does nothing if either the playlist model or the view model reports the playlist as
        /// downloaded. Otherwise it sends the download request once, records an analytics event,
        /// and waits for a reply message to clear the guard.
        /// </summary>
        void downloadBtnTapped()
        {
            try
            {
                if (playList.isDownloaded == true)
                    return;

                if (ViewModel.IsDownloaded == true)
                    return;

                if (!isDownloadCommandExecuting)
                {
                    isDownloadCommandExecuting = true;
                    MessagingCenter.Send(this, Constants.kDownloadPlaylist, playList);
                    Analytics.TrackEvent("PlayList_DownloadPlaylist");
                }
            }
            catch (Exception ex)
            {
                UtilityExtension.AnalyticsLogError(ex, "Error while download plauylist tapped");
            }
        }

        /// <summary>
        /// Combines finished lectures with the current file into one percent. Example: 4 lectures,
        /// 2 done, current file at 50 percent gives 2 × 25 = 50 plus 50 / 4 = 12.5, so 62.5.
        /// </summary>
        double DownloadProgress(int currentFileDownloadProgress, int downloadedLecturesCount, int lecturestoDownloadCount)
        {
            try
            {
                var progressWithPreviousLecturseCompleted = Math.Round(downloadedLecturesCount * (100.0 / lecturestoDownloadCount), 2);
                // Dividing the file's percent by the lecture count scales it to that lecture's
                // share of the whole playlist.
                var currentLectureProgress = Math.Round(currentFileDownloadProgress / (double)lecturestoDownloadCount, 2);
                var cumulativeProgress = progressWithPreviousLecturseCompleted + currentLectureProgress;
                return cumulativeProgress;
            }
            catch (Exception ex)
            {
                UtilityExtension.AnalyticsLogError(ex, "Error while download playlist progress calculation");
                return 0;
            }
        }

        /// <summary>
        /// Hides the download icon and shows the progress circle at zero inside its grid.
        /// </summary>
        void InitializeDownloadUI()
        {
            DownloadImgBtn.IsVisible = false;
            DownloadCircleProgress.IsVisible = true;
            DownloadCircleProgress.Progress = 0;
            grdProgressBar.IsVisible = true;
        }

        /// <summary>
        /// Downloaded state: sets IsDownloaded, hides the progress grid and circle, and shows the
        /// theme-specific downloaded icon.
        /// </summary>
        void ResetDownloadUI()
        {
            ViewModel.IsDownloaded = true;
            grdProgressBar.IsVisible = false;
            DownloadImgBtn.IsVisible = true;
            DownloadCircleProgress.IsVisible = false;
            // The resource name picks the light or dark image from the current app theme and loads
            // it from the assembly that contains this class.
            DownloadImgBtn.Source = ImageSource.FromResource($"NorveLix.Resources.Images.{(Application.Current.RequestedTheme == OSAppTheme.Light ? "DownloadedOnLight.png" : "DownloadedOnDark.png")}", typeof(PlaylistView).GetTypeInfo().Assembly);
        }

        /// <summary>
        /// Not-downloaded state: clears IsDownloaded, zeroes progress, hides the progress grid and
        /// shows the light or dark not-downloaded icon. Unlike ResetDownloadUI it does not change
        /// DownloadCircleProgress.IsVisible.
        /// </summary>
        void InitializeRemoveDownloadUI()
        {
            ViewModel.IsDownloaded = false;
            DownloadCircleProgress.Progress = 0;
            grdProgressBar.IsVisible = false;
            DownloadImgBtn.IsVisible = true;
            DownloadImgBtn.Source = ImageSource.FromResource($"NorveLix.Resources.Images.{(Application.Current.RequestedTheme == OSAppTheme.Light ? "DownloadOffX.png" : "DownloadOffDarkX.png")}", typeof(PlaylistView).GetTypeInfo().Assembly);
        }

        /// <summary>
        /// A null or non-PlayList binding context leaves the cell unchanged. When the model already
        /// says downloaded, only the icon and flag are set and no lookup is made.
        /// </summary>
        async void View_BindingContextChanged(object sender, EventArgs e)
        {
            playList = (this.View.BindingContext as PlayList);
            if (playList == null)
                return;
            if(playList.isDownloaded==true)
            {
                DownloadImgBtn.Source = ImageSource.FromResource($"NorveLix.Resources.Images.{(Application.Current.RequestedTheme == OSAppTheme.Light ? "DownloadedOnLight.png" : "DownloadedOnDark.png")}", typeof(PlaylistView).GetTypeInfo().Assembly);
                ViewModel.IsDownloaded = true;
            }
            else {

                // ResetDownloadUI sets IsDownloaded to true, so until the second await finishes, a
                // download tap returns early.
                ResetDownloadUI();
                // If a download for this ID is still running, the progress UI is shown again even
                // though the cell has just been rebound.
                ViewModel.IsDownloading = await ViewModel.IsPlaylistDownloading(playList.playListID);

                if (ViewModel.IsDownloading)
                {
                    InitializeDownloadUI();
                }

                // The final icon follows this lookup rather than the isDownloaded field of the
                // model.
                ViewModel.IsDownloaded = await ViewModel.IsPlaylistDownloaded(playList);

                if (!ViewModel.IsDownloaded)
                {
                    DownloadImgBtn.Source = ImageSource.FromResource($"NorveLix.Resources.Images.{(Application.Current.RequestedTheme == OSAppTheme.Light ? "DownloadOffX.png" : "DownloadOffDarkX.png")}", typeof(PlaylistView).GetTypeInfo().Assembly);
                }
                else
                {
                    DownloadImgBtn.Source = ImageSource.FromResource($"NorveLix.Resources.Images.{(Application.Current.RequestedTheme == OSAppTheme.Light ? "DownloadedOnLight.png" : "DownloadedOnDark.png")}", typeof(PlaylistView).GetTypeInfo().Assembly);
                }
            }
        }

        /// <summary>
        /// Does nothing while offline. Builds the menu entries from the current group and the view
        /// model's downloaded flag, then shows them in the overflow sheet and handles the chosen
        /// action.
        /// </summary>
        async void OnMoreBtnClicked(object sender, EventArgs args)
        {
            if (!InternetConnectivity.Instance.IsConnected) return;
            ObservableCollection<SortByModel> options = null;
            // The ID is parsed from the playListID label's text, not taken from playList, so that
            // label must hold a plain integer.
            var playlistID = int.Parse(playListID.Text);

            // A group with no case here leaves options null, and null is what the sheet receives.
            switch (selectedPlaylistGroupType)
            {
                // The Downloaded group offers only removing the download or deleting the playlist,
                // whatever IsDownloaded says.
                case PlaylistGroupType.Downloaded:
                    options = new ObservableCollection<SortByModel>
                    {
                        new SortByModel{ Id = 0,IsSelected=true,Name=RemoveDownload,type = OverflowEventType.RemoveDownloadPlaylist},
                        new SortByModel{ Id = 0,IsSelected=true,Name=DeletePlaylist,type = OverflowEventType.DeletePlaylist},
                    };
                    break;
                case PlaylistGroupType.MyPlaylists:
                    // MyPlaylists is the only group that offers adding lectures, renaming,
                    // archiving and deleting; the third entry switches between Download and Remove
                    // Download.
                    if (ViewModel.IsDownloaded)
                    {
                        options = new ObservableCollection<SortByModel>
                        {
                            new SortByModel{ Id = 0,IsSelected=true,Name=AddLectures,type = OverflowEventType.AddLecturesPlaylist},
                            new SortByModel{ Id = 0,IsSelected=true,Name=EditName,type = OverflowEventType.EditNamePlaylist},
                            new SortByModel{ Id = 0,IsSelected=true,Name=RemoveDownload,type = OverflowEventType.RemoveDownloadPlaylist},
                            new SortByModel{ Id = 0,IsSelected=true,Name=ArchivePlaylist,type = OverflowEventType.ArchivePlaylist},
                            new SortByModel{ Id = 0,IsSelected=true,Name=DeletePlaylist,type = OverflowEventType.DeletePlaylist},
                        };
                    }
                    else
                    {
                        options = new ObservableCollection<SortByModel>
                        {
                            new SortByModel{ Id = 0,IsSelected=true,Name=AddLectures,type = OverflowEventType.AddLecturesPlaylist},
                            new SortByModel{ Id = 0,IsSelected=true,Name=EditName,type = OverflowEventType.EditNamePlaylist},
                            new SortByModel{ Id = 0,IsSelected=true,Name=Download,type = OverflowEventType.DownloadPlaylist},
                            new SortByModel{ Id = 0,IsSelected=true,Name=ArchivePlaylist,type = OverflowEventType.ArchivePlaylist},
                            new SortByModel{ Id = 0,IsSelected=true,Name=DeletePlaylist,type = OverflowEventType.DeletePlaylist},
                        };
                    }
                    break;
                case PlaylistGroupType.Archived:
                    // The menu label here is a literal string; the UnArchivePlaylist constant is
                    // not used.
                    options = new ObservableCollection<SortByModel>
                    {
                        new SortByModel{ Id = 0,IsSelected=true,Name="UnArchive Playlist",type = OverflowEventType.UnArchivePlaylist},
                        new SortByModel{ Id = 0,IsSelected=true,Name=DeletePlaylist,type = OverflowEventType.DeletePlaylist},
                    };
                    break;
                // These five library groups share one menu that offers only Download or Remove
                // Download, based on IsDownloaded.
                case PlaylistGroupType.AudioLibrary:
                case PlaylistGroupType.ByBelneLio:
                case PlaylistGroupType.ByRENRORIA:
                case PlaylistGroupType.Melririx:
                case PlaylistGroupType.Continuum:
                    if (ViewModel.IsDownloaded)
                    {
                        options = new ObservableCollection<SortByModel>
                        {
                            new SortByModel{ Id = 0,IsSelected=true,Name=RemoveDownload,type = OverflowEventType.RemoveDownloadPlaylist},
                        };
                    }
                    else
                    {
                        options = new ObservableCollection<SortByModel>
                        {
                            new SortByModel{ Id = 0,IsSelected=true,Name=Download,type = OverflowEventType.DownloadPlaylist},
                        };
                    }
                    break;
                case PlaylistGroupType.VideoLibrary:
                    if (ViewModel.IsDownloaded)
                    {
                        options = new ObservableCollection<SortByModel>
                        {
                            new SortByModel{ Id = 0,IsSelected=true,Name=RemoveDownload,type = OverflowEventType.RemoveDownloadPlaylist},
                        };
                    }
                    else
                    {
                        options = new ObservableCollection<SortByModel>
                        {
                            new SortByModel{ Id = 0,IsSelected=true,Name=Download,type = OverflowEventType.DownloadPlaylist},
                        };
                    }
                    break;
                case PlaylistGroupType.MostPopular:
                    if (ViewModel.IsDownloaded)
                    {
                        options = new ObservableCollection<SortByModel>
                        {
                            new SortByModel{ Id = 0,IsSelected=true,Name=RemoveDownload,type = OverflowEventType.RemoveDownloadPlaylist},
                        };
                    }
                    else
                    {
                        options = new ObservableCollection<SortByModel>
                        {
                            new SortByModel{ Id = 0,IsSelected=true,Name=Download,type = OverflowEventType.DownloadPlaylist},
                        };
                    }
                    break;
                case PlaylistGroupType.ReadyForTesting:
                    if (ViewModel.IsDownloaded)
                    {
                        options = new ObservableCollection<SortByModel>
                        {
                            new SortByModel { Id = 0, IsSelected = true, Name = RemoveDownload, type = OverflowEventType.RemoveDownloadPlaylist },
                        };
                    }
                    else
                    {
                        options = new ObservableCollection<SortByModel>
                        {
                            new SortByModel { Id = 0, IsSelected = true, Name = Download, type = OverflowEventType.DownloadPlaylist },
                        };
                    }
                    break;
            }

            // The callback receives the chosen event type; the first callback argument is not used
            // by any case.
            await OverflowActionSheet.ShowOverflowPage(null, options, async (lectureObj, rType) =>
            {
                switch (rType)
                {
                    case OverflowEventType.AddLecturesPlaylist:
                        ((AppShell)Application.Current.MainPage).switchMainTabTo(MainTabBarType.SearchTab);
                        // The message carrying the playlist ID is sent two seconds after switching
                        // to the search tab.
                        await Task.Delay(2000);
                        MessagingCenter.Send(this, Constants.kAddToLectures, playlistID);
                        break;
                    case OverflowEventType.EditNamePlaylist:
                        ShowEditPlaylistNamePrompt();
                        break;
                    case OverflowEventType.RemoveDownloadPlaylist:
                        // Both downloaded flags are cleared before the removal message is sent, so
                        // the download icon becomes tappable again at once.
                        playList.isDownloaded = false;
                        ViewModel.IsDownloaded = false;
                        MessagingCenter.Send(this, Constants.kRemovePlaylistDownload, playlistID);
                        break;
                    case OverflowEventType.DownloadPlaylist:
                        // Goes through the same guard as tapping the download icon, so a download
                        // already requested is not sent again.
                        downloadBtnTapped();
                        break;
                    case OverflowEventType.ArchivePlaylist:                       
                        MessagingCenter.Send(this, Constants.kArchivePlaylist, playlistID);
                        break;
                    case OverflowEventType.UnArchivePlaylist:
                        MessagingCenter.Send(this, Constants.kUnArchivePlaylist, playlistID);
                        break;
                    case OverflowEventType.DeletePlaylist:
                        ShowDeleteConfirmation(playlistID);
                        break;
                    case OverflowEventType.ReorderPlaylist:
                        // Reorder is listed as a case but does nothing, and no menu above offers
                        // it.
                        break;

                    default:
                        break;
                }

            });
        }

        /// <summary>
        /// DisplayPromptAsync returns null when the user cancels, so no message is sent then.
        /// Otherwise the old name and the new text are sent together as a two-item array, even when
        /// the text is empty or unchanged.
        /// </summary>
        async void ShowEditPlaylistNamePrompt()
        {
            var oldPlaylistName = playListName.Text;
            // The arguments are: no maximum length (-1), the default keyboard, and the current
            // name as the starting text.
            string result = await Application.Current.MainPage.DisplayPromptAsync(EditName, "Enter playlist name", "OK", Cancel, null, -1, null, oldPlaylistName);
            if (result != null)
            {
                var arg = new string[] { oldPlaylistName, result };
                MessagingCenter.Send(this, Constants.kEditPlaylist, arg);
            }
        }

        /// <summary>
        /// The delete message is sent only when the user picks "Yes".
        /// </summary>
        async void ShowDeleteConfirmation(int playlistID)
        {
            var result = await Application.Current.MainPage.DisplayAlert("Do you want to delete this playlist?", null, "Yes", "No");
            if (result == true)
            {
                MessagingCenter.Send(this, Constants.kDeletePalylist, playlistID);
            }
        }
        /// <summary>
        /// Loads the lectures that can be played and opens the audio player with them. The shared
        /// PlayAllDoubleTapMain flag blocks a second start while one is in progress. It is cleared
        /// on the offline, empty and error paths but not after playback starts.
        /// </summary>
        async void OnPlayBtnClicked(object sender, EventArgs args)
        {
            try
            {
                if (Constants.PlayAllDoubleTapMain) return;
                Constants.PlayAllDoubleTapMain = true;
                // The playlist is read again from the binding context here instead of relying on
                // the value stored by the binding handler.
                this.playList = (this.View.BindingContext as PlayList);
                AudioPlayerPage nextPage = AudioPlayerPage.AudioPlayerPageInstance();
                ObservableCollection<ApiSDK.MyLibrary.LibraryForSP> allPlaylistLectures;
                // Offline, only a downloaded playlist can play, and it is loaded from local
                // download data. When offline and not downloaded, the method clears the flag and
                // returns silently.
                if (!InternetConnectivity.Instance.IsConnected && playList.isDownloaded)
                {
                    allPlaylistLectures = await ViewModel.fetchDownloadedPlaylistLecturesData(int.Parse(playListID.Text));
                }
                else if (!InternetConnectivity.Instance.IsConnected) { Constants.PlayAllDoubleTapMain = false; return; }
                else
                {
                    // Playlists created by JalbeLio and named "Ready For Testing" or "Most
                    // Popular", compared without case, use a separate fetch. Every other playlist
                    // loads by the ID from the label.
                    if (playList.createdBy == (int)PlaylistCreatedByType.JalbeLio)
                    {
                        if (string.Equals(playList.PlayListNameWithOutHTML, "Ready For Testing", StringComparison.InvariantCultureIgnoreCase) || string.Equals(playList.PlayListNameWithOutHTML, "Most Popular", StringComparison.InvariantCultureIgnoreCase))
                        {
                            allPlaylistLectures = await ViewModel.fetchMostPopularReadyForTestingData(playList);
                        }
                        else
                        {
                            allPlaylistLectures = await ViewModel.fetchPlaylistLecturesData(int.Parse(playListID.Text));
                            for (int i = 0; i < allPlaylistLectures.Count; i++)
                            {
                                // Each fetched lecture is stamped with this playlist's ID as a
                                // string. Lectures from the special fetch or the offline path are
                                // not stamped here.
                                allPlaylistLectures[i].PlaylistID = string.Format("{0}", playList.playListID);
                            }
                        }

                    }
                    else
                    {
                        allPlaylistLectures = await ViewModel.fetchPlaylistLecturesData(int.Parse(playListID.Text));
                        for (int i = 0; i < allPlaylistLectures.Count; i++)
                        {
                            allPlaylistLectures[i].PlaylistID = string.Format("{0}", playList.playListID);
                        }
                    }
                }
                // Only lectures with AccessStatus 0 or PurchaseState 2 are kept, and a null result
                // becomes an empty collection.
                allPlaylistLectures = allPlaylistLectures != null ? new ObservableCollection<ApiSDK.MyLibrary.LibraryForSP>(allPlaylistLectures?.Where(l => l.AccessStatus == 0 || l.PurchaseState == 2)) : new ObservableCollection<ApiSDK.MyLibrary.LibraryForSP>() as ObservableCollection<ApiSDK.MyLibrary.LibraryForSP>;
                if (allPlaylistLectures != null && allPlaylistLectures.Count > 0)
                {
                    // These shared flags tell the player it is playing a whole playlist and not a
                    // single lecture.
                    Constants.PlayAll = true;
                    Constants.PlaySingle = false;
                    // The player gets the filtered lecture IDs in playlist order before playback
                    // starts.
                    nextPage.LectureIds = allPlaylistLectures.Select(c => c.LectureId).ToList<int>();

                    await nextPage.startPlaylingPlaylist(allPlaylistLectures);

                    // The player page is registered with the mini player after playback starts and
                    // before the page is shown.
                    MiniAudioPlayerViewModel.SetAudioPlayerInstance(nextPage);
                    // On iOS the player is shown through the AudioPlayerInterface dependency
                    // service. On other platforms it is pushed as a modal page on the Shell
                    // navigation stack.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        DependencyService.Get<AudioPlayerInterface>().ShowLoadingPage(nextPage);

                    }
                    else
                    {
                        await Shell.Current.Navigation.PushModalAsync(nextPage);
                    }
                    Analytics.TrackEvent("Playlist_MainPage_AudioPlaying");
                }
                else
                {
                    // Nothing playable remains after filtering, so the guard is released and a
                    // short alert tells the user.
                    Constants.PlayAllDoubleTapMain = false;
                    await Utility.ShortAlert(AppResource.NoLecturesToPlay);
                }
            }
            catch (Exception ex)
            {
                // Any failure in fetching or starting playback releases the guard so the button
                // works again, and the error is logged.
                Constants.PlayAllDoubleTapMain = false;
                UtilityExtension.AnalyticsLogError(ex, "Error while playing playlist.");
            }



        }
    }
}
