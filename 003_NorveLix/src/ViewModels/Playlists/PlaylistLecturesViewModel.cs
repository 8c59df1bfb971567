/*
 * Loads the lectures of one playlist and handles taps on lecture cards.
 * `fetchPlaylistLecturesData` fills `lectures` from either the local database or the API.
 * `PlaylistLectureSelectAction` then reads that list to start playback, or it publishes remove
 * requests through `MessagingCenter`. Because the fetch is `async void`, callers cannot await it,
 * and `lectures` stays null until it finishes. A card tap that arrives before then fails.
 */
using ApiSDK;
using ApiSDK.MyLibrary;
using ApiSDK.Playlists;
using ApiSDK.Playlists.Models;
using NorveLix.Interfaces;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Utils;
using NorveLix.Views.Cells;
using NorveLix.Views.Player;
using Microsoft.AppCenter.Analytics;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace NorveLix.ViewModels.Playlists
{
    public class PlaylistLecturesViewModel : BaseViewModel
    {
        /// <summary>
        /// This delegate takes a sender and a success flag, and it is declared for download
        /// completion callbacks.
        /// </summary>
        public delegate void PlaylistLecturesDownloadCallBack(object sender, bool success);
        private ApiSDK.Playlists.Models.PlayList _playList;
        private bool _isDownloadedPlayList;
        public ObservableCollection<LibraryForSP> lectures { get; set; }

        public ICommand OverflowCommand { get; protected set; }
        /// <summary>
        /// Download taps are handed to this instance, so the playlist screen reuses the library
        /// screen's download handling.
        /// </summary>
        private LibraryViewModel libraryViewModel = new LibraryViewModel();
        public PlaylistLecturesViewModel(ApiSDK.Playlists.Models.PlayList playlist)
        {
            playList = playlist;

        }
        /// <summary>
        /// Handles each card tap by type. Overflow shows a removal menu, Card starts playback from
        /// the tapped lecture, and Download is forwarded to the library view model.
        /// </summary>
        public async void PlaylistLectureSelectAction(LibraryForSP librarySp, CardSelectionType type)
        {
            if (type == CardSelectionType.Overflow)
            {
                // The sheet returns the text of the button pressed. "Cancel" and a dismissed sheet
                // match neither option, so nothing is sent for them.
                var action = await Application.Current.MainPage.DisplayActionSheet("Please Select", "Cancel", null, AppResource.PlaylistLectureRemoveMessage, AppResource.PlaylistLectureRemoveDownloadMessage);
                if (action != null)
                {
                    if (action.Equals(AppResource.PlaylistLectureRemoveDownloadMessage))
                    {
                        try
                        {

                            // The payload is a two-item list: the playlist id parsed to an int,
                            // followed by a one-element list holding the lecture id. If
                            // `PlaylistID` does not parse, `Int32.Parse` throws, and the catch
                            // shows a generic alert.
                            MessagingCenter.Send(this, Constants.kRemoveLectureDownloadFromPlaylist, new List<object>() { Int32.Parse(librarySp.PlaylistID), new List<Int32>() { librarySp.LectureId } });
                        }
                        catch (Exception ex)
                        {
                            await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                            ex.AnalyticsLogError("Error while tapping more interaction Playlist download");
                        }

                    }
                    else if (action.Equals(AppResource.PlaylistLectureRemoveMessage))
                    {
                        try
                        {
                            // This uses the same payload shape as the download removal, but a
                            // different message key, so subscribers can tell removing a download
                            // apart from removing the lecture from the playlist.
                            MessagingCenter.Send(this, Constants.kRemovelecturefromplaylist, new List<object>() { Int32.Parse(librarySp.PlaylistID), new List<Int32>() { librarySp.LectureId } });
                        }
                        catch (Exception ex)
                        {
                            await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                            ex.AnalyticsLogError("Error while tapping more interaction Playlist remove lecture");
                        }
                    }

                }
            }

            if (type == CardSelectionType.Card)
            {
                AudioPlayerPage nextPage = AudioPlayerPage.AudioPlayerPageInstance();
               
                // Hands the player the ids of every lecture in this playlist, not just the tapped
                // one, so playback can move through the whole list.
                nextPage.LectureIds = lectures.Select(c => c.LectureId).ToList();

                // These flags are set before playback begins, so the player starts in
                // single-lecture mode rather than play-all mode.
                Constants.PlayAll = false;
                Constants.PlaySingle = true;
                // Starts at the tapped lecture's position in `lectures`. For example, tapping the
                // third card passes index 2.
                await nextPage.startPlaylingLecture(lectures, lectures.IndexOf(librarySp),false);
                // Registers the page with the mini player so it can control the same player
                // instance after the full page closes.
                MiniAudioPlayerViewModel.SetAudioPlayerInstance(nextPage);
                // On iOS the page is shown through a platform service. Other platforms push it
                // modally onto the Shell navigation stack.
                if (Device.RuntimePlatform == "iOS")
                {
                    DependencyService.Get<AudioPlayerInterface>().ShowLoadingPage(nextPage);
                }
                else
                {

                    await Shell.Current.Navigation.PushModalAsync(nextPage);
                }
                Analytics.TrackEvent("Playlist_AudioPlaying");
            }
            else if (type == CardSelectionType.Download)
            {
                libraryViewModel.CarViewOptions(librarySp, type);
            }
        }

        public ApiSDK.Playlists.Models.PlayList playList
        {
            get
            {
                return _playList;
            }
            set
            {
                _playList = value;
                OnPropertyChanged("playList");
            }
        }

        public bool isDownloadedPlayList
        {
            get
            {
                return _isDownloadedPlayList;
            }
            set
            {
                _isDownloadedPlayList = value;
                OnPropertyChanged("isDownloadedPlayList");
            }
        }
        
        /// <summary>
        /// The `isDownloadedPlayList` parameter chooses the data source. True reads the local
        /// database, and false calls the API. Any failure shows an alert and leaves `lectures`
        /// unchanged.
        /// </summary>
        public async void fetchPlaylistLecturesData(bool isDownloadedPlayList = false)
        {
            try
            {
                if (isDownloadedPlayList)
                {
                    List < LibraryForSP > spList = await App.Database.GetLecturesforPlaylistAsync(playList.playListID);
                    lectures = new ObservableCollection<LibraryForSP>(spList);

                }
                else
                {
                    lectures = await _mobileApi.GetLecturesByPlaylist(playList.playListID);

                    // API results are stamped with the playlist id as a string, which the overflow
                    // actions later parse back. For example, id 42 is stored as "42" and then
                    // parsed back to 42.
                    for (int i = 0; i < lectures.Count; i++)
                    {
                        lectures[i].PlaylistID = "" + playList.playListID;
                    }
                }
            }
            catch (Exception ex)
            {
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                ex.AnalyticsLogError("Error while fetching Playlist lectures");
            }
        }
    }
}
