/*
 * Backs a paged list of lectures. Pages are loaded through LectureGroup.GetLibraryLectures into
 * Lectures, and later pages are appended to earlier ones. Most overflow-menu actions first switch
 * the list into multi-select mode through ShowMultiSelectListView and store a label in
 * MultiSelectButtonName. ExecuteMultiSelectSubmit then branches on that exact label to archive,
 * unarchive, remove downloads or create a playlist, and it reloads page 1 after a successful
 * archive, unarchive or download removal. Audio downloads share the single webClient field:
 * DownloadCommand stores a "downloading" row and starts the transfer, and DownloadFileCompleted
 * either marks that row downloaded or deletes it. Start, progress, cancel, completion and failure
 * are broadcast through MessagingCenter, keyed by lecture ID.
 */
using ApiSDK;
using ApiSDK.MyLibrary;
using ApiSDK.MyLibrary.Overflowmenu;
using ApiSDK.Playlists.Models;
using ApiSDK.Playlists.Requests;
using ApiSDK.Utils;
using NorveLix.Interfaces;
using NorveLix.Models;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Services.API_Services;
using NorveLix.Utils;
using NorveLix.ViewModels.Library.FilterandSort;
using NorveLix.Views.MainContent.Filter;
using NorveLix.Views.MainContent.Library;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorveLix.ViewModels.Library
{
    class NewLibraryViewModel : BaseViewModel
    {
        #region Delgate
        public delegate void PlayListCallBack(object sender, bool success);
        #endregion
        #region Commands
        public ICommand OverflowCommand { protected set; get; }
        public ICommand DownloadCommand { protected set; get; }
        public ICommand DownloadCancelCommand { protected set; get; }
        #endregion

        #region View Model
        /// <summary>
        /// One shared client serves all downloads. Null means no transfer is in progress.
        /// DownloadFileCompleted and the DownloadCommand exception path set it back to null, so the
        /// next download builds a new client.
        /// </summary>
        private WebClient webClient { get; set; }
        /// <summary>
        /// Stored by NavigatedHandler so that ClosedHandler can detach itself from the same filter
        /// view model it was attached to.
        /// </summary>
        FilterPageViewModel FIlterViewModel;

        static LibraryForSP CurrentLecture;
        #endregion

        #region Properties  
        public PlaylistGroup PlaylistGroup { get; set; }
        public PlaylistGroup playlist = new PlaylistGroup();
        /// <summary>
        /// Holds the filters and page number sent with every fetchLectures call. The constructor
        /// loads the filters from preferences, and ClosedHandler replaces them.
        /// </summary>
        public SearchRequest SearchReq = new SearchRequest();
        public ObservableCollection<LibraryForSP> Lectures { get { return lectures; } set { lectures = value; OnPropertyChanged(nameof(Lectures)); } }
        ObservableCollection<LibraryForSP> lectures;
        public ICommand ExecuteFilterAction { get; set; }
        public ICommand RefreshControlCommand { get; set; }
        public ICommand ExecuteSortAction { get; set; }
        public ICommand OverflowButtonCommand { get; set; }
        public ICommand ExecuteMultiSelectCancel { get; set; }
        public ICommand ExecuteMultiSelectSubmit { get; set; }

        /// <summary>
        /// This is a plain field with no change notification. fetchLectures sets it before a
        /// request and clears it in the callback, so calls made in between are dropped.
        /// </summary>
        public bool isLoading;
        public bool isDownloadProgressViewVIsible;
        public double isDownloadProgressViewProgress;
        public bool IsListViewRefresh { get { return isListViewRefresh; } set { isListViewRefresh = value; OnPropertyChanged(nameof(IsListViewRefresh)); } }
        bool isListViewRefresh;
        /// <summary>
        /// ShowMultiSelectListView sets this to 2 in normal mode and to 1 in multi-select mode. The
        /// constructor starts it at 2.
        /// </summary>
        public int ListViewRowSpan { get { return listViewRowSpan; } set { listViewRowSpan = value; OnPropertyChanged(nameof(ListViewRowSpan)); } }
        int listViewRowSpan;
        /// <summary>
        /// ExecuteMultiSelectSubmit compares this text character for character. The values
        /// OverflowCommand passes in ("Archive", "Un Archived", "Remove Download", "Add to
        /// Playlist") must stay identical to the branches there.
        /// </summary>
        public string MultiSelectButtonName { get { return multiSelectButtonName; } set { multiSelectButtonName = value; OnPropertyChanged(nameof(MultiSelectButtonName)); } }
        string multiSelectButtonName;
        public bool IsMultiSelectEnabled { get { return isMultiSelectEnabled; } set { isMultiSelectEnabled = value; OnPropertyChanged(nameof(IsMultiSelectEnabled)); } }
        bool isMultiSelectEnabled;
        public bool IsTableviewEdited { get { return isTableviewEdited; } set { isTableviewEdited = value; OnPropertyChanged(nameof(IsTableviewEdited)); } }
        bool isTableviewEdited;
        public ObservableCollection<LibraryForSP> SelectedLectureItems
        {
            get
            {
                return selectedLectureItems;
            }
            set
            {
                selectedLectureItems = value;
                OnPropertyChanged(nameof(SelectedLectureItems));
            }
        }
        ObservableCollection<LibraryForSP> selectedLectureItems;
        /// <summary>
        /// Gives the page to request next, using TotalCount taken from the first loaded lecture. It
        /// returns 1 when nothing is loaded or TotalCount is 0.
        /// </summary>
        public int PageNumber
        {
            get
            {
                if (Lectures == null || Lectures.Count == 0 || Lectures.FirstOrDefault().TotalCount == 0)
                    return 1;
                var TotalPage = Lectures.FirstOrDefault().TotalCount / PageSize;
                var CPage = Lectures.Count / PageSize;

                // Example with a page size of 20 and a TotalCount of 45: the total is ceil(2.25)=3
                // pages. With 40 lectures loaded, floor(2)=2 pages are full, 2 < 3, so the result
                // is 3. Once the full pages reach the total, the result is the full-page count
                // itself rather than one past it.
                var TotalPage1 = Math.Ceiling((double)Lectures.FirstOrDefault().TotalCount / PageSize);
                var CPage1 = Math.Floor((double)Lectures.Count / PageSize);
                if (CPage1 < TotalPage1)
                    return ((int)CPage1 + 1);
                else
                    return (int)CPage1;

            }
        }

        /// <summary>
        /// Starts on the first option offered by ExecuteSortAction. That command only rewrites this
        /// label.
        /// </summary>
        string sortByBtnEventText = "Sort by: Newest to Oldest";

        public string SortByBtnEventText
        {
            get { return sortByBtnEventText; }
            set { sortByBtnEventText = value; OnPropertyChanged(nameof(SortByBtnEventText)); }
        }

        /// <summary>
        /// Read once from ApiConstants.kLibraryPageSize. PageNumber divides by it.
        /// </summary>
        private int PageSize = ApiConstants.kLibraryPageSize;

        /// <summary>
        /// The "More Information" overflow action sets this to true after filling LectureTitle and
        /// LectureSummary.
        /// </summary>
        public bool ShowMoreInfo
        {
            get
            {
                return showMoreInfo;
            }
            set
            {
                showMoreInfo = value;
                OnPropertyChanged(nameof(ShowMoreInfo));
            }
        }
        bool showMoreInfo;

        public string LectureTitle
        {
            get
            {
                return lectureTitle;
            }
            set
            {
                lectureTitle = value;
                OnPropertyChanged(nameof(LectureTitle));
            }
        }
        string lectureTitle;
        public string LectureSummary
        {
            get
            {
                return lectureSummary;
            }
            set
            {
                lectureSummary = value;
                OnPropertyChanged(nameof(LectureSummary));
            }
        }
        string lectureSummary;

        #region New Filter and Sort
        public bool IsCatalogPage { get { return isCatalogPage; } set { isCatalogPage = value; OnPropertyChanged(nameof(IsCatalogPage)); } }
        bool isCatalogPage;

        /// <summary>
        /// fetchLectures clears this at the start of every fetch. It becomes true only when a
        /// successful fetch leaves Lectures empty, so after a failed fetch it stays false.
        /// </summary>
        public bool IsEmpty { get { return isEmpty; } set { isEmpty = value; OnPropertyChanged(nameof(IsEmpty)); } }
        bool isEmpty;

        #endregion

        #endregion

        public NewLibraryViewModel()
        {
            try
            {
                // The row span is set before the preference read, so it is in place even if that
                // read throws.
                ListViewRowSpan = 2;
                // Saved filters are stored as JSON in preferences. If deserializing throws, the
                // error is logged and SearchReq.Filters keeps its previous value.
                SearchReq.Filters = JsonConvert.DeserializeObject<ObservableCollection<SearchFilter>>(Preferences.Get(Constants.kSharedFilterLockObject, ""));
            }
            catch (Exception e)
            {
                e.AnalyticsLogError("Error while deserializing JSON.");
            }

            // Leaves multi-select mode and restores the row span of 2. The empty text is ignored
            // when hiding, so MultiSelectButtonName keeps its last label.
            ExecuteMultiSelectCancel = new Command(async () =>
            {
                ShowMultiSelectListView(false, "");
            });

            ExecuteMultiSelectSubmit = new Command(async () =>
            {
                // With nothing selected, no branch runs and the user only sees an alert.
                if (this.SelectedLectureItems.Count > 0)
                {

                    if (this.MultiSelectButtonName == "Archive")
                    {
                        // Only the "Yes" button goes on. "No", or any other result, closes the
                        // sheet without a request.
                        string action = await Application.Current.MainPage.DisplayActionSheet("Confirm Archive", "No", null,"Yes");
                        if (action == "No") { }
                        else if (action == "Yes")
                        {
                            await Utility.ShowLoadingPage();
                            // Starts as false, so an exception from the API call falls through to
                            // the failure alert. The loading page is hidden on both paths before
                            // the result is checked.
                            var response = false;
                            try
                            {
                                // Sends every selected lecture ID in one request. The flag true
                                // archives them, and the unarchive branch sends the same IDs with
                                // false.
                                var requestParams = new ArchiveLectureRequest(SelectedLectureItems.Select(x => x.LectureId).ToList(),true);
                                response = await _mobileApi.SetLectureArchive(requestParams);
                            }
                            catch (Exception e)
                            {
                                e.AnalyticsLogError("Error while archiving Lecture.");
                            }

                            await Utility.HideLoadingPage();

                            if (response)
                            {
                                await Utility.ShortAlert(AppResource.LectureArchiveMessage);
                                this.ShowMultiSelectListView(false, "");
                                // Multi-select is closed first, then page 1 is reloaded; page 1
                                // replaces Lectures rather than being appended.
                                this.fetchLectures(-1);
                            }
                            else
                            {
                                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                            }
                        }

                    }
                    else if (this.MultiSelectButtonName == "Un Archived")
                    {
                        string action = await Application.Current.MainPage.DisplayActionSheet("Confirm UnArchive", "No", null,"Yes");
                        if (action == "No") { }
                        else if (action == "Yes")
                        {
                            await Utility.ShowLoadingPage();
                            var response = false;
                            try
                            {
                                var requestParams = new ArchiveLectureRequest(SelectedLectureItems.Select(x => x.LectureId).ToList(), false);
                                response = await _mobileApi.SetLectureArchive(requestParams);
                            }
                            catch (Exception e)
                            {
                                e.AnalyticsLogError("Error while unarchiving Lecture.");
                            }

                            await Utility.HideLoadingPage();

                            if (response)
                            {
                                await Utility.ShortAlert(AppResource.LectureUnarchiveMessage);
                                this.ShowMultiSelectListView(false, "");
                                this.fetchLectures(-1);
                            }
                            else
                            {
                                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                            }
                        }
                    }
                    else if (this.MultiSelectButtonName == "Remove Download")
                    {
                        // Deletes the local download records for all selected IDs and continues
                        // only when that call reports success.
                        if (await LectureGroup.DeleteMultipleDownloadedLectures(SelectedLectureItems.Select(x => x.LectureId).ToList()))
                        {
                            this.ShowMultiSelectListView(false, "");
                            await Utility.ShortAlert(AppResource.LectureRemoveDownloadMessage);
                            this.fetchLectures(-1); //Refreshing data
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Alert", "Issues while deleting the lectures", "OK");
                        }
                    }
                    else if (this.MultiSelectButtonName == "Add to Playlist")
                    {
                        string action = await Application.Current.MainPage.DisplayActionSheet("Add to Playlist", "Cancel", null, "Add to existing playlist", "Create new playlist");
                        if (action == "Add to existing playlist")
                        {

                        }
                        else if (action == "Create new playlist")
                        {
                            // The prompt returns null when the user cancels, and then no playlist
                            // is created. Any other text, including an empty one, is sent as the
                            // name along with the selected lecture IDs.
                            string playListName = await Application.Current.MainPage.DisplayPromptAsync("Create new playlist", "Enter playlist name");
                            if (playListName != null)
                            {
                                var requestParams = new CreatePlaylistRequest(playListName, SelectedLectureItems.Select(x => x.LectureId).ToList(), false);
                                var apiSuccess = await _mobileApi.CreatePlaylist(requestParams);
                                if (apiSuccess.Success)
                                {
                                    await Utility.ShortAlert("Lecture has been successfully added to playlist");
                                }
                            }
                        }
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Alert", "Please select the lectures", "OK");
                }
            });


            this.ExecuteFilterAction = new Command(async () =>
            {
            });

            RefreshControlCommand = new Command(async () =>
            {
                Console.WriteLine(SelectedLectureItems);
                IsListViewRefresh = true;

                this.fetchLectures(-1);
                IsListViewRefresh = false;

            });

            this.ExecuteSortAction = new Command(async () =>
            {
                // Maps the chosen option to the on-screen label and drops the "# of" prefix.
                // Cancel, or closing the sheet, matches no changing case and leaves the label as
                // it was.
                string action = await Application.Current.MainPage.DisplayActionSheet("Sort by", "Cancel", null, "Newest to Oldest", "Oldest to Newest", "Highest Rated", "# of Credits (Highest to Lowest)", "# of Credits (Lowest to Highest)", "Course Name (A-Z)", "Course Name (Z-A)");
                switch (action)
                {
                    case "Newest to Oldest":
                        SortByBtnEventText = "Sort by: Newest to Oldest";
                        break;
                    case "Oldest to Newest":
                        SortByBtnEventText = "Sort by: Oldest to Newest";
                        break;
                    case "Highest Rated":
                        SortByBtnEventText = "Sort by: Highest Rated";
                        break;
                    case "# of Credits (Highest to Lowest)":
                        SortByBtnEventText = "Sort by: Credits (Highest to Lowest)";
                        break;
                    case "# of Credits (Lowest to Highest)":
                        SortByBtnEventText = "Sort by: Credits (Lowest to Highest)";
                        break;
                    case "Course Name (A-Z)":
                        SortByBtnEventText = "Sort by: Course Name (A-Z)";
                        break;
                    case "Course Name (Z-A)":
                        SortByBtnEventText = "Sort by: Course Name (Z-A)";
                        break;
                    case "Cancel": break;
                }

            });

            OverflowCommand = new Command(async (parameter) =>
            {
                // The command parameter must be a boxed int lecture ID. If several lectures share
                // the ID, the last match is used.
                var result = Enumerable.Where(Lectures, x => x.LectureId == (int)parameter).LastOrDefault();
                // The archive entry is chosen from the lecture's current state, so an archived
                // lecture offers "Unarchive" instead.
                string action = await Application.Current.MainPage.DisplayActionSheet("Please Select", "Cancel", null, "More Information", "Add to Playlist", "Rate", "Share", result.IsArchived ? "Unarchive" : "Archive", "Remove Download");
                switch (action)
                {
                    case "More Information":
                        if (result != null)
                        {
                            // The panel is shown only when LoadLibraryProperties reports success
                            // for this lecture.
                            if (await UtilityExtension.LoadLibraryProperties(result))
                            {
                                // The lazy pattern removes each tag separately, so "<p>Intro</p>"
                                // becomes "Intro". A null or empty summary shows "No Data".
                                var resultsummary = Regex.Replace(!string.IsNullOrEmpty(result.LectureSummary) ? result.LectureSummary : "No Data", "<.*?>", string.Empty);

                                LectureTitle = result.LectureName;
                                LectureSummary = resultsummary;
                                ShowMoreInfo = true;
                            }
                        }
                        break;
                    case "Add to Playlist":
                        this.ShowMultiSelectListView(true, "Add to Playlist");
                        break;
                    case "Rate":
                        int lectureLength = result.LectureLength;
                        int bookmark = result.Bookmark;
                        // The integer math keeps whole percent only. Example: bookmark 1000 of
                        // length 3600 gives 100000/3600 = 27, so value is 0.27. A lecture length
                        // of 0 gives 0.
                        double value = (lectureLength == 0) ? 0 : ((bookmark * 100) / lectureLength) / 100.0;
                        double time = (lectureLength * value);
                        double hour = Math.Floor(Math.Floor(time) / 3600);
                        // This is the number of seconds left after whole hours are removed from
                        // the listened time. In the example, time is 0.27 × 3600 = 972, hour is 0
                        // and this value is 972.
                        double remainingHours = Math.Floor(time) - (hour * 3600);
                        var remainingMinutes = (remainingHours) / 60;
                        // Rating is refused when fewer than 60 seconds remain here. The example
                        // above (972) goes on; a bookmark of 30 of 3600 gives 3000/3600 = 0, so
                        // time is 0 and the error alert is shown.
                        if (remainingHours < 60)
                        {
                            await Utility.ShortAlert(AppResource.LectureRateErrorMessage);
                            return;
                        }
                        string action1 = await Application.Current.MainPage.DisplayActionSheet("Please Rate", "Cancel", null, "★ ★ ★ ★ ★", "★ ★ ★ ★", "★ ★ ★", "★ ★", "★");
                        // Stays 0 when the user cancels or closes the sheet, and then no rating
                        // request is sent.
                        int rating = 0;
                        switch (action1)
                        {
                            case "★ ★ ★ ★ ★":
                                rating = 5;
                                break;
                            case "★ ★ ★ ★":
                                rating = 4;
                                break;
                            case "★ ★ ★":
                                rating = 3;
                                break;
                            case "★ ★":
                                rating = 2;
                                break;
                            case "★":
                                rating = 1;
                                break;
                            case "Cancel": break;
                        }
                        if (rating > 0)
                        {
                            await Utility.ShowLoadingPage();
                            bool success = false;
                            try
                            {
                                // The rating is sent with the lecture's own CustomerId.
                                var requestParams = new LectureRatingRequest(result.LectureId, result.CustomerId, rating);
                                success = await _mobileApi.SetLectureRating(requestParams);
                            }
                            catch (Exception e)
                            {
                                e.AnalyticsLogError("Error while rating Lecture.");
                            }

                            await Utility.HideLoadingPage();
                            if (success)
                            {
                                await Utility.ShortAlert(AppResource.LectureRatingUpdatedMessage);
                                // After a successful rating the list reloads from page 1. The
                                // return skips the failure alert below.
                                fetchLectures(-1);
                                return;
                            }

                            await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                        }
                        break;
                    case "Share":
                        await Share.RequestAsync(new ShareTextRequest
                        {
                            Uri = "www.google.com",
                            Title = "Google"
                        });

                        break;
                    case "Archive":
                        this.ShowMultiSelectListView(true, "Archive");
                        break;
                    case "Unarchive":
                        // The overflow label "Unarchive" is turned into "Un Archived", the exact
                        // text the submit handler checks for.
                        this.ShowMultiSelectListView(true, "Un Archived");
                        break;
                    case "Remove Download":
                        this.ShowMultiSelectListView(true, "Remove Download");
                        break;
                    case "Cancel": break;
                }
            });

            DownloadCommand = new Command(async (parameter) =>
            {
                // The parameter must be a boxed int. The matching lecture object is edited and
                // saved below.
                int lectureID = (int)parameter;
                LibraryForSP LectureObj = Lectures.Where(x => x.LectureId == lectureID).LastOrDefault();

                // Connectivity is checked before anything is written to the database, so an
                // offline tap leaves no row behind.
                if (!CrossConnectivity.Current.IsConnected)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.SystemAlert, "Please check your internet connection", AppResource.SystemOK);
                    return;
                }

                // Only one transfer runs at a time. A second tap while the shared client is busy
                // is refused rather than queued.
                if (webClient != null && webClient.IsBusy)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.SystemAlert, "Web client is busy, Please try again later", AppResource.SystemOK);
                    return;
                }

                try
                {
                    // Puts the row into a downloading state with no local file before it is saved.
                    // SaveLectureAsync must report exactly 1; any other result throws, and the
                    // catch block deletes the row again.
                    LectureObj.ID = 0;
                    LectureObj.PlaylistID = null;
                    LectureObj.LocalAudioFilename = null;
                    LectureObj.isDownloading = true;
                    LectureObj.isDownloaded = false;
                    if (await App.Database.SaveLectureAsync(LectureObj) != 1)
                    {
                        throw new Exception("Error while saving into database");
                    }

                    await Utility.ShowLoadingPage();

                    var response = await _mobileApi.GetDownloadLectureAudio(lectureID);

                    await Utility.HideLoadingPage();

                    // A missing or empty private URL is treated as failure: no download starts,
                    // and the row saved above is deleted again.
                    if (response != null && response.privateUrl != null && response.privateUrl.Length > 0)
                    {
                        Uri CurrentDownloadUri = new Uri(response.privateUrl);
                        // The file is named after the lecture ID plus kAudioFileFormat, so lecture
                        // 42 is saved as "42" followed by that extension, under kLocalAudioPath.
                        string filename = lectureID + Constants.kAudioFileFormat;

                        string basePath = Constants.kLocalAudioPath;
                        string fileName = Path.Combine(basePath, filename);

                        if (webClient == null)
                        {
                            webClient = new WebClient();
                        }

                        webClient.DownloadFileCompleted += DownloadFileCompleted;
                        webClient.DownloadProgressChanged += wc_DownloadProgressChanged;

                        // The completion and progress handlers read the lecture ID back from this
                        // entry to find which lecture the event belongs to.
                        webClient.QueryString.Add("LectureId", lectureID.ToString());
                        // Returns at once. The result arrives later in DownloadFileCompleted, and
                        // progress arrives in wc_DownloadProgressChanged.
                        webClient.DownloadFileAsync(CurrentDownloadUri, fileName);

                        MessagingCenter.Send<NewLibraryViewModel, long>(this, Constants.kLectureStartLectureDownloadIdentifier, lectureID);
                    }
                    else
                    {
                        await LectureGroup.DeleteMultipleDownloadedLectures(new List<int> { lectureID });
                        await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure above reports the lecture as failed, drops the client and hides
                    // the loading page in case it is still showing. It also deletes the row saved
                    // at the start, so the lecture does not stay marked as downloading.
                    MessagingCenter.Send<NewLibraryViewModel, long>(this, Constants.kLectureExceptionWhileDownloadIdentifier, lectureID);
                    webClient = null;
                    await Utility.HideLoadingPage();
                    await LectureGroup.DeleteMultipleDownloadedLectures(new List<int> { lectureID });
                    Analytics.TrackEvent("NewLib_Error_Tracking_1");
                    await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                    ex.AnalyticsLogError("Error while downloading Lecture.");
                }
            });

            DownloadCancelCommand = new Command(async (parameter) =>
            {
                int lectureID = (int)parameter;

                if (webClient != null)
                {
                    // Cancelling makes the client raise DownloadFileCompleted with Cancelled set.
                    // That handler then deletes the row and clears webClient.
                    webClient.CancelAsync();
                }

                // The cancel message is sent at once, before the completion handler runs, using
                // the ID passed to the command.
                MessagingCenter.Send<NewLibraryViewModel, long>(this, Constants.kLectureCancelDownloadIdentifier, lectureID);
            });

        }
        ~NewLibraryViewModel()
        {

        }


        #region Functions        
        /// <summary>
        /// Showing sets the edit flags, narrows the row span to 1 and stores the label that
        /// ExecuteMultiSelectSubmit branches on. Hiding resets the flags and span but leaves the
        /// label.
        /// </summary>
        public void ShowMultiSelectListView(bool isShow, String text)
        {
            if (isShow)
            {
                this.IsTableviewEdited = true;
                this.IsMultiSelectEnabled = true;
                this.ListViewRowSpan = 1;
                this.MultiSelectButtonName = text;
            }
            else
            {
                this.IsTableviewEdited = false;
                this.IsMultiSelectEnabled = false;
                this.ListViewRowSpan = 2;
            }
        }
        #endregion

        #region WebClient
        /// <summary>
        /// Handles the end of a transfer. On success the lecture row is saved as downloaded with
        /// its local file name, and a completion message is sent.
        /// </summary>
        private async void DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            int lectureID = 0;
            try
            {
                // If the ID cannot be read, lectureID stays 0. The catch block then reports
                // failure with ID 0 and shows a generic alert without deleting any row.
                lectureID = int.Parse(((WebClient)sender).QueryString["LectureId"]);
                LibraryForSP LectureObj = Lectures.Where(x => x.LectureId == lectureID).LastOrDefault();
                if (lectureID == 0)
                {
                    throw new Exception("Something went wrong");
                }
                // Cancellation and transfer errors both go to the catch block. The transfer's
                // error message is shown to the user when one exists.
                if (e.Cancelled || e.Error != null)
                {
                    throw new Exception(e.Error?.Message ?? "Something went wrong");
                }
                LectureObj.ID = 0;
                LectureObj.PlaylistID = null;
                LectureObj.LocalAudioFilename = lectureID + Constants.kAudioFileFormat;
                LectureObj.isDownloading = false;
                LectureObj.isDownloaded = true;
                // The downloaded state counts as stored only when exactly 1 is returned; otherwise
                // the row is deleted in the catch block.
                if (await App.Database.SaveLectureAsync(LectureObj) != 1)
                {
                    throw new Exception("Error while saving audio in local storage");
                }
                MessagingCenter.Send<NewLibraryViewModel, long>(this, Constants.kLectureDownloadCompletedIdentifier, lectureID);
            }
            catch (Exception ex)
            {
                MessagingCenter.Send<NewLibraryViewModel, long>(this, Constants.kLectureExceptionWhileDownloadIdentifier, lectureID);
                if (lectureID != 0 && await LectureGroup.DeleteMultipleDownloadedLectures(new List<int> { lectureID }))
                {
                    Analytics.TrackEvent("NewLib_Error_Tracking_2");
                    await Utility.ShortAlert(ex.Message);
                }
                else
                {
                    await Utility.ShortAlert("Something went wrong");
                }
                ex.AnalyticsLogError("Error while downloading Lecture Completed.");
            }
            // Runs after success and after failure, so the next download creates a new client.
            webClient = null;
        }

        async void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // The lecture ID comes from the same query-string entry as in DownloadFileCompleted
            // and is sent as a long.
            long lectureID = int.Parse(((WebClient)sender).QueryString["LectureId"]);
            await Task.Run(async () =>
            {
                // Subscribers receive a two-item list of lecture ID and percent, e.g. [42, 65].
                // The message is sent from a thread-pool thread.
                MessagingCenter.Send<NewLibraryViewModel, List<object>>(this, Constants.kLectureDownloadProgressIdentifier, new List<object> { lectureID, e.ProgressPercentage });
            });
        }
        #endregion

        #region Public methods
        /// <summary>
        /// PageNo -1 selects page 1. A call made while isLoading is true is dropped. Page 1
        /// replaces the list, later pages are appended; completionHandler gets null or the error.
        /// </summary>
        public void fetchLectures(int PageNo = -1, bool isCatalog = false, Action<XMError> completionHandler = null)
        {
            // A dropped call returns without invoking completionHandler.
            if (this.isLoading == true) { return; }
            this.IsEmpty = false;
            SearchReq.PageNumber = (PageNo == -1) ? 1 : PageNo;
            this.isLoading = true;
            // isCatalog selects the catalog view; otherwise all library lectures are fetched.
            LectureGroup.GetLibraryLectures(SearchReq, isCatalog ? LibraryViewType.Catalog : LibraryViewType.All, (error, response) =>
            {
                this.isLoading = false;
                if (error == null)
                {
                    // Later pages build a new collection instead of adding to the old one, so the
                    // setter raises its change notification. For example, 20 loaded lectures plus
                    // a 20-item page gives 40. On error, Lectures is left unchanged.
                    Lectures = SearchReq.PageNumber == 1 || Lectures == null ? response : new ObservableCollection<LibraryForSP>(Lectures.Concat(response));
                    IsEmpty = Lectures.Count == 0;
                }
                completionHandler?.Invoke(error);
            });
        }
        #endregion

        #region Events
        /// <summary>
        /// After the first navigation it attaches ClosedHandler to the filter page's view model if
        /// a FilterPage is current. It detaches itself either way, so it runs only once per
        /// subscription.
        /// </summary>
        void NavigatedHandler(object sender, ShellNavigatedEventArgs e)
        {
            if (Shell.Current.CurrentPage is FilterPage page)
            {
                FIlterViewModel = page.ViewModel;
                page.ViewModel.Closed += ClosedHandler;

            }
            Shell.Current.Navigated -= NavigatedHandler; // Remove the event

        }
        /// <summary>
        /// Detaches itself and applies the filters returned by the closed page. It then reloads
        /// from page 1; the success alert appears immediately, before that fetch returns.
        /// </summary>
        void ClosedHandler(object sender, ModalClosedEventArgs e)
        {
            FIlterViewModel.Closed -= ClosedHandler; // Remove the event
            SearchReq.Filters = e.Result;
            fetchLectures();
            DependencyService.Get<IMessage>().ShortAlert("Filters Successfully Applied");
        }

        #endregion
    }
}
