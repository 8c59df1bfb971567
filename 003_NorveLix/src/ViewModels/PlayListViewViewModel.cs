/*
 * Answers questions about one playlist for its view: whether it is fully stored on the device,
 * whether a download is in progress, and which lectures belong to it. It does this by combining
 * the local App.Database with calls on _mobileApi. Playlists created by CreatedByEnum.BelneLio and
 * named "Ready For Testing" or "Most Popular" take their lectures from a search rather than from
 * the playlist-by-id endpoint. The same createdBy-and-name test is repeated in four methods, so a
 * change to that rule must be made in each of them. In IsPlaylistDownloaded and the two
 * fetchPlaylistLecturesData methods, exceptions are logged and the method still returns a value
 * instead of throwing.
 */
using ApiSDK;
using ApiSDK.MyLibrary;
using ApiSDK.MyLibrary.Overflowmenu;
using ApiSDK.Playlists.Models;
using ApiSDK.Search;
using NorveLix.Interfaces;
using NorveLix.Resources;
using NorveLix.Utils;
using Microsoft.AppCenter.Analytics;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace NorveLix.ViewModels
{
    public class PlayListViewViewModel : BaseViewModel
    {

        #region Fields
        /// <summary>
        /// Backing fields for the bindable IsDownloaded and IsDownloading flags; no method in this
        /// class assigns them.
        /// </summary>
        private bool isDownloaded;
        private bool isDownloading;
        #endregion

        #region Properties

        /// <summary>
        /// The setter raises OnPropertyChanged on every assignment, even when the value is
        /// unchanged; the same holds for IsDownloading.
        /// </summary>
        public bool IsDownloaded
        {
            get { return isDownloaded; }

            set
            {
                isDownloaded = value;
                OnPropertyChanged("IsDownloaded");
            }
        }

        public bool IsDownloading
        {
            get { return isDownloading; }

            set
            {
                isDownloading = value;
                OnPropertyChanged("IsDownloading");
            }
        }

        #endregion

        #region ctor
        public PlayListViewViewModel()
        {


        }
        #endregion


        #region Implimentation
        /// <summary>
        /// To Check if the selected playlist is downloaded or not.
        /// </summary>
        /// <param name="playlist"></param>
        /// <returns></returns>
        public async Task<bool> IsPlaylistDownloaded(PlayList playlist)
        {
            // Any exception here ends up in the catch and gives false. That includes a null
            // playlist, which throws on the first property read.
            try
            {
                // The stored lecture count is the expected total that the ordinary download check
                // below compares against.
                int playListLectureCount = playlist.lectureCount;
                int playListId = playlist.playListID;

                // Two playlists created by BelneLio and named "Ready For Testing" or "Most
                // Popular" (case-insensitive) are virtual: their contents come from a search, so
                // the stored lecture count cannot be trusted and the check compares against a
                // fresh server list.
                if (playlist.createdBy == (int)CreatedByEnum.BelneLio)
                {
                    if (string.Equals(playlist.PlayListNameWithOutHTML, "Ready For Testing", StringComparison.InvariantCultureIgnoreCase) ||
                        string.Equals(playlist.PlayListNameWithOutHTML, "Most Popular", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (string.Equals(playlist.PlayListNameWithOutHTML, "Ready For Testing", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // The local copy is looked up by its plain name, not by
                            // playlist.playListID. Without a local copy the playlist counts as not
                            // downloaded.
                            var downloadedReadyforTestingPlaylist = await App.Database.GetPlayListAsyncByName(playlist.PlayListNameWithOutHTML);

                            if (downloadedReadyforTestingPlaylist == null)
                                return false;

                            // A PageSize of int.MaxValue on page 1 requests every result in one
                            // page, sorted by publish date from newest to oldest.
                            var request = new ReadyForTestingRequest
                            {
                                PageNumber = 1,
                                PageSize = int.MaxValue,
                                SortDirection = SortDirectionEnum.Descending,
                                SortField = SearchFields.PublishDate,
                            };

                            var readyForTestingLectures = await _mobileApi.SearchReadyForTest(request, AppManager.Instance.AppName);
                            var playlistLectures = await App.Database.GetPlayListLecturesAsyncByPlaylistId(downloadedReadyforTestingPlaylist.playListID);

                            if (playlistLectures == null)
                                return false;

                            // True when each lecture returned by the server has a local row with
                            // the same LectureId; extra local rows are ignored. For example,
                            // server {5, 7} against local {5, 7, 9} gives true, while server {5,
                            // 8} gives false. An empty server result gives true because All holds
                            // on an empty sequence.
                            return readyForTestingLectures.All(rt => playlistLectures.Any(pd => rt.LectureId == pd.LectureId));

                        }

                        if (string.Equals(playlist.PlayListNameWithOutHTML, "Most Popular", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Despite its name, this variable holds the local "Most Popular"
                            // playlist.
                            var downloadedReadyforTestingPlaylist = await App.Database.GetPlayListAsyncByName(playlist.PlayListNameWithOutHTML);

                            if (downloadedReadyforTestingPlaylist == null)
                                return false;

                            var specialty = await ProfileManager.Instance.GetUserProfileSpecialty();

                            // The arguments specialty, 1 and 100 match those used by the two fetch
                            // methods below. As a result, this check compares against the same
                            // list that a download would fetch.
                            var readyForTestingLectures = await _mobileApi.SearchMostPopularLibrary(specialty, 1, 100, AppManager.Instance.AppName);
                            var playlistLectures = await App.Database.GetPlayListLecturesAsyncByPlaylistId(downloadedReadyforTestingPlaylist.playListID);

                            if (playlistLectures == null)
                                return false;

                            return readyForTestingLectures.All(rt => playlistLectures.Any(pd => rt.LectureId == pd.LectureId));

                        }
                    }
                }



                // Only playlists that are not virtual reach this point, because both virtual
                // branches return above. A reported lectureCount of zero never counts as
                // downloaded, even when a local record exists.
                if (playListLectureCount == 0)
                    return false;

                var playList = await App.Database.GetPlayListAsyncById(playListId);

                if (playList == null)
                    return false;

                // The local record must exist and be flagged isDownloaded before the lecture rows
                // are checked.
                if (!playList.isDownloaded)
                    return false;
                var downloadedPlaylistLectures = await App.Database.GetPlayListLecturesAsyncByPlaylistId(playListId);

                // The number of link rows must equal lectureCount exactly, so a playlist that has
                // grown or shrunk on the server since it was stored is reported as not downloaded.
                if (downloadedPlaylistLectures != null && downloadedPlaylistLectures.Count == playListLectureCount)
                {
                    var lectureIds = new List<int>();
                    downloadedPlaylistLectures.ForEach(pl =>
                    {
                        lectureIds.Add(pl.LectureId);
                    });

                    // The lecture records themselves must also be stored. For example, with a
                    // count of 4 and 4 link rows but only 3 lectures returned, the result is
                    // false.
                    var downloadedLectures = await App.Database.GetLectureAsyncByIds(lectureIds);
                    if (downloadedLectures != null && downloadedLectures.Count >= playListLectureCount)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged to analytics and reported as not downloaded.
                ex.AnalyticsLogError("Error finding if downloaded Playlist");
                return false;
            }
        }




        public async Task<bool> IsPlaylistDownloading(int playListId)
        {
            // This reads only the local isDownloading flag, and a missing record gives false.
            // There is no try block, so database exceptions reach the caller.
            var playList = await App.Database.GetPlayListAsyncById(playListId);

            if (playList == null)
                return false;

            if (playList.isDownloading)
                return true;
            else
                return false;
        }


        public async Task<ObservableCollection<LibraryForSP>> fetchDownloadedPlaylistLecturesData(int playListId)
        {
            // Offline path: the lectures come only from the local database, without error
            // handling.
            var lectures = await App.Database.GetLecturesforPlaylistAsync(playListId);
            return new ObservableCollection<LibraryForSP>(lectures);
        }

        public async Task<ObservableCollection<LibraryForSP>> fetchPlaylistLecturesData(int playListId)
        {

            var lectures = new ObservableCollection<LibraryForSP>();
            try
            {
                // Online path: each fetched lecture is stamped with the playlist id as text, so id
                // 42 becomes "42".
                lectures = await _mobileApi.GetLecturesByPlaylist(playListId);
                for (var i = 0; i < lectures.Count; i++)
                {
                    lectures[i].PlaylistID = string.Format("{0}", playListId);
                }



            }
            catch (Exception ex)
            {
                // On failure the user sees a short alert, the error is logged, and the collection
                // created above is returned, empty if the fetch itself threw.
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                ex.AnalyticsLogError("Error while getting the playlist lectures data.");

            }

            return lectures;
        }

        public async Task<ObservableCollection<LibraryForSP>> fetchPlaylistLecturesDataForDownload(PlayList playlist)
        {

            var lectures = new ObservableCollection<LibraryForSP>();
            try
            {
                // Virtual playlists return the search results directly. Unlike the path below,
                // those items are not given a PlaylistID.
                if (playlist.createdBy == (int)CreatedByEnum.BelneLio)
                {
                    if (string.Equals(playlist.PlayListNameWithOutHTML, "Ready For Testing", StringComparison.InvariantCultureIgnoreCase) ||
                        string.Equals(playlist.PlayListNameWithOutHTML, "Most Popular", StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (string.Equals(playlist.PlayListNameWithOutHTML, "Ready For Testing", StringComparison.InvariantCultureIgnoreCase))
                        {
                            var request = new ReadyForTestingRequest
                            {
                                PageNumber = 1,
                                PageSize = int.MaxValue,
                                SortDirection = SortDirectionEnum.Descending,
                                SortField = SearchFields.PublishDate,
                            };
                            var lectureList = await _mobileApi.SearchReadyForTest(request, AppManager.Instance.AppName);
                            return new ObservableCollection<LibraryForSP>(lectureList);
                        }
                        if (string.Equals(playlist.PlayListNameWithOutHTML, "Most Popular", StringComparison.InvariantCultureIgnoreCase))
                        {
                            var specialty = await ProfileManager.Instance.GetUserProfileSpecialty();
                            // Same specialty and paging arguments as the Most Popular branch of
                            // IsPlaylistDownloaded.
                            var lectureList = await _mobileApi.SearchMostPopularLibrary(specialty, 1, 100, AppManager.Instance.AppName);
                            return new ObservableCollection<LibraryForSP>(lectureList);
                        }

                    }
                }


                // For non-virtual playlists this is the same fetch-and-stamp as
                // fetchPlaylistLecturesData, keyed by playlist.playListID.
                lectures = await _mobileApi.GetLecturesByPlaylist(playlist.playListID);
                for (var i = 0; i < lectures.Count; i++)
                {
                    lectures[i].PlaylistID = string.Format("{0}", playlist.playListID);
                }

            }
            catch (Exception ex)
            {
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                ex.AnalyticsLogError("Error while getting the playlist lectures data.");
            }

            return lectures;

        }

        public bool isVirtualPlaylist(PlayList playlist)
        {
            // Both conditions are required: a playlist with one of these names but another creator
            // is not virtual.
            if (playlist.createdBy == (int)CreatedByEnum.BelneLio)
            {
                if (string.Equals(playlist.PlayListNameWithOutHTML, "Ready For Testing", StringComparison.InvariantCultureIgnoreCase) ||
                    string.Equals(playlist.PlayListNameWithOutHTML, "Most Popular", StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// On Demand Lecture Audio Download.
        /// </summary>
        /// <param name="lectureId"></param>
        /// <returns></returns>
        public async Task<DownloadLectureAudio> GetDownloadLectureAudio(int lectureId)
        {
            // Passes straight through to the API with no error handling.
            return await _mobileApi.GetDownloadLectureAudio(lectureId);
        }


        public async Task<ObservableCollection<LibraryForSP>> fetchMostPopularReadyForTestingData(PlayList playlist)
        {
            // This performs the same searches as fetchPlaylistLecturesDataForDownload but without
            // a try block, so API errors propagate to the caller.
            if (playlist.createdBy == (int)CreatedByEnum.BelneLio)
            {
                if (string.Equals(playlist.PlayListNameWithOutHTML, "Ready For Testing", StringComparison.InvariantCultureIgnoreCase) || 
                    string.Equals(playlist.PlayListNameWithOutHTML, "Most Popular", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (string.Equals(playlist.PlayListNameWithOutHTML, "Ready For Testing", StringComparison.InvariantCultureIgnoreCase))
                    {
                        var request = new ReadyForTestingRequest
                        {
                            PageNumber = 1,
                            PageSize = int.MaxValue,
                            SortDirection = SortDirectionEnum.Descending,
                            SortField = SearchFields.PublishDate,
                        };
                        var lecturesList = await _mobileApi.SearchReadyForTest(request, AppManager.Instance.AppName);
                        return new ObservableCollection<LibraryForSP>(lecturesList);
                    }
                    if (string.Equals(playlist.PlayListNameWithOutHTML, "Most Popular", StringComparison.InvariantCultureIgnoreCase))
                    {
                        var specialty = await ProfileManager.Instance.GetUserProfileSpecialty();
                        var lecturesList = await _mobileApi.SearchMostPopularLibrary(specialty, 1, 100, AppManager.Instance.AppName);
                        return new ObservableCollection<LibraryForSP>(lecturesList);
                    }
                }
            }

            // Non-virtual playlists get an empty collection here, not their lectures.
            return new ObservableCollection<LibraryForSP>();
        }
        #endregion
    }

}
