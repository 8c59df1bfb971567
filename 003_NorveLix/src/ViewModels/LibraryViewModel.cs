/*
 * Backs the lecture lists shown in the library tabs, in playlists and in search results.
 * FetchLectures fills Lectures from one of three sources, chosen by ViewModelType: the local
 * database (the Downloaded view, or a playlist marked as downloaded), the playlist API, or a paged
 * search built from the shared SearchReq. A tap on a card goes to CarViewOptions, which opens the
 * full or sample player, starts or cancels a download, or shows an overflow sheet whose choices
 * put the list into multi-select mode through ShowMultiSelectListView. ExecuteMultiSelectSubmit
 * then acts on SelectedLectureItems according to MultiSelectButtonName, and most of its paths
 * reload the list afterwards. Downloads share one WebClient field, whose completion and progress
 * handlers update the database and broadcast each lecture's state through MessagingCenter, while
 * the sort and filter choices rewrite SearchReq and reload from page 1.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using NorveLix.Interfaces;
using NorveLix.ViewModels.Library.FilterandSort;
using NorveLix.Views.Player;
using NorveLix.Views.Cells;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Syncfusion.DataSource.Extensions;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Refit;
using NorveLix.Utils;
using NorveLix.Services;
using NorveLix.Views.MainContent;
using NorveLix.Views.ActionSheet;
using NorveLix.Models;
using ApiSDK.MyLibrary;
using ApiSDK;
using NorveLix.Services.API_Services;
using ApiSDK.Playlists;
using System.Threading;
using NorveLix.Resources;
using Microsoft.AppCenter.Analytics;
using ApiSDK.Playlists.Requests;
using ApiSDK.MyLibrary.Overflowmenu;
using NorveLix.Views.MainContent.Library;
using ApiSDK.Utils;
using Syncfusion.XForms.TabView;
using ApiSDK.Playlists.Models;
using ApiSDK.Playlists.Responses;
using NorveLix.Views.MainContent.Filter;
using NorveLix.Views.MainContent.Search;
using NorveLix.Views.MainContent.Playlists;
using NorveLix.Views.MainContent.Views.Playlists;
using NorveLix.Views.MainContent.Views;

namespace NorveLix.ViewModels
{
    /// <summary>
    /// Every server call goes through _mobileApi, which this class inherits from BaseViewModel. The
    /// same class serves many screens, and the ViewModelType field decides which branch each method
    /// takes, so a new screen type usually needs a case in FetchLectures, CarViewOptions and
    /// ShowMultiSelectListView.
    /// </summary>
    public class LibraryViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// Passed as the duration argument to Utility.ShortAlert in the add-to-playlist paths. It
        /// is also multiplied by activityIndicatorDelay to get an iOS wait: 2 * 1000 gives a
        /// Task.Delay of 2000 ms.
        /// </summary>
        private int shortAlertDelay = 2;
        /// <summary>
        /// Multiplier that turns shortAlertDelay into milliseconds for Task.Delay. Changing either
        /// value changes how long the iOS add-to-playlist path waits before it asks for a playlist
        /// refresh.
        /// </summary>
        private int activityIndicatorDelay = 1000;
        // Download Functionality
        private WebClient webClient { get; set; }
        /// <summary>
        /// Holds the user's own playlists. It is filled by the constructor's background task, by
        /// opening the add-to-playlist popup and by GetPlayListData, and MyPlayListGroup is rebuilt
        /// from its myPlayListGroup list.
        /// </summary>
        public PlaylistGroup playlistGroup { get; set; }
        public PlaylistResult playlistResult { get; set; }
        /// <summary>
        /// Invoked after a multi-select cancel or after an add-to-playlist submit, but only when
        /// PlaylistIDToAddLectures is greater than zero. A null value is checked and skipped.
        /// </summary>
        public SearchNavigationCallBack searchNavigationCB;
        /// <summary>
        /// Set in NavigatedHandler when the filter page opens, so that ClosedHandler can later
        /// unsubscribe from the same view model's Closed event.
        /// </summary>
        private FilterPageViewModel FIlterViewModel;
        /// <summary>
        /// One request object shared by every search load. The sort handler sets SortField and
        /// SortDirection, ClosedHandler sets Filters, and FetchLectures sets PageNumber and
        /// NumberOfMonths just before each request.
        /// </summary>
        public SearchRequest SearchReq = new SearchRequest();
        public SortByActionSheet SortByActionSheet = new SortByActionSheet();
        public OverflowActionSheet OverflowActionSheet = new OverflowActionSheet();
        public RateActionSheet RateActionSheet = new RateActionSheet();
        private static LibraryForSP CurrentLecture;
        // Page View Type (Used for Checking Library "All/Downloaded")
        public NorveLix.Views.MainContent.Library.LibraryViewType ViewModelType;

        #region LiveData
        private ObservableCollection<LibraryForSP> lectures;

        /// <summary>
        /// Each load assigns a new collection rather than editing the old one. Bindings therefore
        /// refresh through this setter's notification, and appending a later search page copies the
        /// existing items into a new collection.
        /// </summary>
        public ObservableCollection<LibraryForSP> Lectures
        {
            get { return lectures; }
            set
            {
                lectures = value;
                OnPropertyChanged("Lectures");
            }
        }

        private PlayList playlistObj;
        public PlayList PlaylistObj
        {
            get { return playlistObj; }
            set
            {
                playlistObj = value;
                OnPropertyChanged("PlaylistObj");
            }
        }

        /// <summary>
        /// Used only when ViewModelType is Playlist. When true, FetchLectures reads the playlist's
        /// lectures from the local database; when false, it asks the playlist API.
        /// </summary>
        private bool isDownloadedPlaylistLectures;
        public bool IsDownloadedPlaylistLectures
        {
            get { return isDownloadedPlaylistLectures; }
            set
            {
                isDownloadedPlaylistLectures = value;
                OnPropertyChanged("IsDownloadedPlaylistLectures");
            }
        }

        private LibraryForSP lecture;
        /// <summary>
        /// Remembers the lecture whose download was started last. DownloadFileCompleted falls back
        /// to this object when Lectures no longer holds an item with the finished lecture's id,
        /// such as after a reload.
        /// </summary>
        public LibraryForSP Lecture
        {
            get { return lecture; }
            set
            {
                lecture = value;
                OnPropertyChanged("Lecture");
            }
        }

        /// <summary>
        /// Guards against overlapping search loads. FetchLectures sets it before a search request
        /// and the request's callback clears it, and while it is true FetchLectures returns at
        /// once. Pull-to-refresh and ClosedHandler clear it first so that their reload always runs.
        /// </summary>
        public bool isLoading = false;

        #region IsFilterSortButtonsVisible

        /// <summary>
        /// Allows at most one progress notification thread at a time. Progress events that arrive
        /// while this thread is still alive are dropped instead of queued.
        /// </summary>
        private Thread BackgroundThread = null;

        #endregion

        public bool isDownloadProgressViewVIsible = false;
        public double isDownloadProgressViewProgress = 0;
        #region ExecuteFilterAction
        public Command ExecuteFilterAction { get; set; }
        #endregion

        #region RefreshControlCommand
        public ICommand RefreshControlCommand { get; set; }
        #endregion

        #region ExecuteSortAction
        public Command ExecuteSortAction { get; set; }
        #endregion

        public ICommand OverflowButtonCommand { get; set; }

        private bool isListViewRefresh;
        /// <summary>
        /// Bound to the pull-to-refresh indicator. RefreshControlCommand sets it to true and resets
        /// it to false on both the success path and the failure path, so the spinner cannot stay on
        /// after an error.
        /// </summary>
        public bool IsListViewRefresh
        {
            get => isListViewRefresh;
            set
            {
                isListViewRefresh = value;
                OnPropertyChanged("IsListViewRefresh");
            }
        }

        #region ListViewGridRowSpan
        private int listViewGridRowSpan;
        /// <summary>
        /// The constructor starts this at 2. ShowMultiSelectListView makes it one row smaller while
        /// multi-select is on: Playlist, MostPopular and MostPopularCatalog switch between 2 and 3,
        /// and all other views switch between 1 and 2.
        /// </summary>
        public int ListViewGridRowSpan
        {
            get => listViewGridRowSpan;
            set
            {
                listViewGridRowSpan = value;
                OnPropertyChanged("ListViewGridRowSpan");
            }
        }
        #endregion

        #region ListViewGridRow
        private int listViewGridRow;
        public int ListViewGridRow
        {
            get => listViewGridRow;
            set
            {
                listViewGridRow = value;
                OnPropertyChanged("ListViewGridRow");
            }
        }
        #endregion

        #region SortbyBtnVisible
        private bool sortbyBtnVisible = true;
        public bool SortbyBtnVisible
        {
            get => sortbyBtnVisible;
            set
            {
                sortbyBtnVisible = value;
                OnPropertyChanged("SortbyBtnVisible");
            }
        }
        #endregion

        #region FilterBtnVisible
        private bool filterBtnVisible = true;
        public bool FilterBtnVisible
        {
            get => filterBtnVisible;
            set
            {
                filterBtnVisible = value;
                OnPropertyChanged("FilterBtnVisible");
            }
        }
        #endregion

        #region IsFilterBtnEnabled
        private bool isFilterBtnEnabled = true;
        /// <summary>
        /// ExecuteFilterAction's canExecute returns this flag. The setter therefore calls
        /// ChangeCanExecute so the bound button re-checks it, which means the command must already
        /// exist before this property is assigned.
        /// </summary>
        public bool IsFilterBtnEnabled
        {
            get => isFilterBtnEnabled;
            set
            {
                isFilterBtnEnabled = value;
                ExecuteFilterAction.ChangeCanExecute();
                OnPropertyChanged("IsFilterBtnEnabled");
            }
        }
        #endregion

        #region IsSortBtnEnabled
        private bool isSortBtnEnabled = true;
        /// <summary>
        /// Mirrors IsFilterBtnEnabled for the sort command. ShowMultiSelectListView disables both
        /// buttons while items are being picked and enables them again on exit.
        /// </summary>
        public bool IsSortBtnEnabled
        {
            get => isSortBtnEnabled;
            set
            {
                isSortBtnEnabled = value;
                ExecuteSortAction.ChangeCanExecute();
                OnPropertyChanged("IsSortBtnEnabled");
            }
        }
        #endregion

        #region IsFilterSortButtonsVisible
        private bool isFilterSortButtonsVisible = true;
        /// <summary>
        /// Holds the visibility of the filter and sort buttons; the commands themselves read only
        /// the two enabled flags.
        /// </summary>
        public bool IsFilterSortButtonsVisible
        {
            get { return isFilterSortButtonsVisible; }
            set
            {
                isFilterSortButtonsVisible = value;
                OnPropertyChanged("IsFilterSortButtonsVisible");
            }
        }
        #endregion

        /// <summary>
        /// When this is greater than zero, an "Add to Playlist" submit adds the picked lectures
        /// straight to this playlist and then calls searchNavigationCB. When it is zero or less,
        /// the submit opens the add-to-playlist popup instead.
        /// </summary>
        public int PlaylistIDToAddLectures { get; set; }

        #region SelectionMode
        private string multiSelectButtonName;
        /// <summary>
        /// The label passed to ShowMultiSelectListView. ExecuteMultiSelectSubmit picks its action
        /// by comparing this text exactly, so the strings used in the overflow callback and in the
        /// submit command must stay the same.
        /// </summary>
        public string MultiSelectButtonName
        {
            get => multiSelectButtonName;
            set
            {
                multiSelectButtonName = value;
                OnPropertyChanged("MultiSelectButtonName");
            }
        }
        #endregion

        #region IsMultiSelectEnabled
        private bool isMultiSelectEnabled;
        public bool IsMultiSelectEnabled
        {
            get => isMultiSelectEnabled;
            set
            {
                isMultiSelectEnabled = value;
                OnPropertyChanged("IsMultiSelectEnabled");
            }
        }
        #endregion

        #region IsTableviewEdited
        private bool isTableviewEdited;
        /// <summary>
        /// True while multi-select is shown. FetchLectures copies it onto every fetched item and
        /// uses it to carry selections across reloads.
        /// </summary>
        public bool IsTableviewEdited
        {
            get => isTableviewEdited;
            set
            {
                isTableviewEdited = value;
                OnPropertyChanged("IsTableviewEdited");
            }
        }
        #endregion

        #region SelectedLectureItems
        private ObservableCollection<LibraryForSP> selectedLectureItems;
        /// <summary>
        /// The lectures that a submit, SavePlayList or SaveToLibrary acts on. A single card's "add
        /// to playlist" action replaces it with a one-item collection holding that lecture.
        /// </summary>
        public ObservableCollection<LibraryForSP> SelectedLectureItems
        {
            get => selectedLectureItems;
            set
            {
                selectedLectureItems = value;
                OnPropertyChanged("SelectedLectureItems");
            }
        }
        #endregion

        #region ExecuteSave
        public ICommand ExecuteMultiSelectCancel { get; set; }
        #endregion

        #region ExecuteSubmit
        public ICommand ExecuteMultiSelectSubmit { get; set; }
        #endregion

        #region Utility
        public ICommand ExecuteSavePlayList { get; set; }
        private int PageSize = ApiConstants.kLibraryPageSize;

        /// <summary>
        /// Gives the next page to request from how many items are loaded. TotalCount comes from the
        /// first item. With a page size of 20 and a TotalCount of 45, 20 loaded items give max 3
        /// and available 1, so the result is 2, and 45 loaded items give available 2, so the result
        /// is 3. When loading is complete it returns the last page number, for example 2 for 40 of
        /// 40. An empty list, or a zero total, gives 1.
        /// </summary>
        public int PageNumber
        {
            get
            {
                if (this.Lectures == null || this.Lectures.Count == 0 || this.Lectures.FirstOrDefault().TotalCount == 0)
                {
                    return 1;
                }

                var max = Math.Ceiling((double)this.Lectures.FirstOrDefault().TotalCount / this.PageSize);
                var available = Math.Floor((double)this.Lectures.Count / this.PageSize);
                if (available < max)
                {
                    return (int)available + 1;
                }
                return (int)available;
            }
            set { }
        }
        #endregion

        #region SortByBtnEventText
        private String sortByBtnEventText = "Sort by: Newest to Oldest";
        public String SortByBtnEventText
        {
            get => sortByBtnEventText;
            set
            {
                sortByBtnEventText = value;
                OnPropertyChanged("SortByBtnEventText");
            }
        }
        #endregion

        #region MoreInfo In Playlist Lecture details
        private bool showMoreInfo;
        public bool ShowMoreInfo
        {
            get => showMoreInfo;
            set
            {
                showMoreInfo = value;
                OnPropertyChanged("ShowMoreInfo");
            }
        }
        #endregion

        /// <summary>
        /// Acts only when the value actually changes. Opening clears the previous choice and name,
        /// hides the search bar and reloads the playlists. Closing shows the search bar again and
        /// dismisses dropdowns. Both directions reset the popup to "add to existing".
        /// </summary>
        private bool showAddToPlayListPopUp;
        public bool ShowAddToPlayListPopUp
        {
            get => showAddToPlayListPopUp;

            set
            {
                if (showAddToPlayListPopUp != value)
                {
                    if (value)
                    {
                        SelectedPlayList = null;
                        PlayListName = string.Empty;
                        MessagingCenter.Send(this, Constants.kHideSearchBar);

                        // Not awaited, so the popup becomes visible before the playlist list
                        // arrives. MyPlayListGroup updates the popup once the call returns, and
                        // any failure only hides the loader, logs and shows an alert.
                        Task.Run(async () =>
                        {
                            try
                            {
                                await Utility.ShowLoadingPage();
                                playlistGroup = await _mobileApi.GetsPlaylistsByType(PlaylistGroupType.MyPlayList,AppManager.Instance.AppName);
                                if (playlistGroup != null)
                                {
                                    MyPlayListGroup = playlistGroup.myPlayListGroup.ToObservableCollection();
                                }
                                await Utility.HideLoadingPage();
                            }
                            catch (Exception ex)
                            {
                                await Utility.HideLoadingPage();
                                ex.AnalyticsLogError("Error while loading the playlists.");
                                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                            }
                        });
                    }
                    else
                    {
                        MessagingCenter.Send(this, Constants.kShowSearchBar);
                        MessagingCenter.Send(this, Constants.kDismissDropDowns);
                    }

                    // Going through the setter also sets IsAddToNewPlaylist to false, so each
                    // opening or closing starts from the "existing playlist" choice.
                    IsAddToExistingPlaylist = true;
                    showAddToPlayListPopUp = value;
                    OnPropertyChanged("ShowAddToPlayListPopUp");
                }
            }
        }

        #region Playlist

        private string playListName;
        public string PlayListName
        {
            get => playListName;
            set
            {
                playListName = value;
                OnPropertyChanged("PlayListName");
            }
        }

        private bool isAddToExistingPlaylist = true;
        /// <summary>
        /// This flag and IsAddToNewPlaylist behave as a radio pair. Setting one to true forces the
        /// other to false. Setting one to false leaves the other alone, which also stops the two
        /// setters from calling each other forever.
        /// </summary>
        public bool IsAddToExistingPlaylist
        {
            get => isAddToExistingPlaylist;
            set
            {
                isAddToExistingPlaylist = value;

                if (isAddToExistingPlaylist)
                {
                    IsAddToNewPlaylist = !isAddToExistingPlaylist;
                }

                OnPropertyChanged("IsAddToExistingPlaylist");
            }
        }

        private bool isAddToNewPlaylist;
        public bool IsAddToNewPlaylist
        {
            get => isAddToNewPlaylist;
            // Sends kAddToNewPlaylistSelected with the new value on every assignment, including
            // false, so listeners follow the choice. When the value is true,
            // IsAddToExistingPlaylist is set to false; its setter does not call back because the
            // value it receives is false.
            set
            {
                isAddToNewPlaylist = value;

                if (isAddToNewPlaylist)
                {
                    IsAddToExistingPlaylist = !isAddToNewPlaylist;
                }

                MessagingCenter.Send(this, Constants.kAddToNewPlaylistSelected, value);
                OnPropertyChanged("IsAddToNewPlaylist");
            }
        }

        private ObservableCollection<PlayList> myPlayListGroup;
        public ObservableCollection<PlayList> MyPlayListGroup
        {
            get => myPlayListGroup;
            set
            {
                myPlayListGroup = value;
                OnPropertyChanged("MyPlayListGroup");
            }
        }

        private PlayList selectedPlayList;
        /// <summary>
        /// SavePlayList needs this set before it can add to an existing playlist; when it is null,
        /// the user is asked to pick one. Opening the popup clears it.
        /// </summary>
        public PlayList SelectedPlayList
        {
            get => selectedPlayList;
            set
            {
                selectedPlayList = value;
                OnPropertyChanged("SelectedPlayList");
            }
        }

        #endregion

        #region LectureDetailView
        private string lectureTitle;
        public string LectureTitle
        {
            get => lectureTitle;
            set
            {
                lectureTitle = value;
                OnPropertyChanged("LectureTitle");
            }
        }
        private string lectureSummary;
        public string LectureSummary
        {
            get => lectureSummary;
            set
            {
                lectureSummary = value;
                OnPropertyChanged("LectureSummary");
            }
        }
        #endregion

        bool isEmpty;
        /// <summary>
        /// Drives the empty-list state. FetchLectures clears it at the start of each load and sets
        /// it when a source returns nothing. An empty later search page leaves it unchanged.
        /// </summary>
        public bool IsEmpty
        {
            get => isEmpty;
            set
            {
                isEmpty = value;
                OnPropertyChanged("IsEmpty");
            }
        }
        #endregion

        #endregion

        #region Methods
        /// <summary>
        /// Builds every command, starts a background load of the user's playlists and subscribes to
        /// the sort sheet. The commands must exist before the enabled flags are changed, because
        /// their setters call ChangeCanExecute.
        /// </summary>
        public LibraryViewModel()
        {
            ListViewGridRow = 1;
            ListViewGridRowSpan = 2;

            #region ExecuteMultiSelectCancel
            // Leaves multi-select mode, which also reloads the list. When the screen was opened to
            // add lectures to a known playlist, the search navigation callback runs afterwards.
            ExecuteMultiSelectCancel = new Command(() =>
            {
                ShowMultiSelectListView(false, "");

                if (PlaylistIDToAddLectures > 0)
                {
                    if (searchNavigationCB != null)
                    {
                        searchNavigationCB();
                    }
                }
            });
            #endregion

            #region ExecuteMultiSelectSubmit
            // Chooses one of five actions by comparing MultiSelectButtonName. Each branch returns
            // when it is done, and a submit with no selected items only shows the "not selected"
            // alert.
            ExecuteMultiSelectSubmit = new Command(async () =>
            {
                if (SelectedLectureItems.Count > 0)
                {
                    #region Archive Lectures
                    if (MultiSelectButtonName == "Archive")
                    {
                        await Utility.ShowLoadingPage();
                        bool archiveResponse = false;
                        try
                        {
                            // All or nothing: archiving goes ahead only when every picked lecture
                            // is currently unarchived. For example, with 3 picked lectures of
                            // which 1 is already archived, the count is 2 against 3, the branch
                            // throws, and the catch shows that message.
                            if (SelectedLectureItems.Where(p => p.IsArchived == false).ToList().Count == SelectedLectureItems.Count)
                            {
                                var archiveLectureReq = new ArchiveLectureRequest(SelectedLectureItems.Select(x => x.LectureId).ToList(), true);
                                archiveResponse = await _mobileApi.SetLectureArchive(archiveLectureReq);
                                await Utility.HideLoadingPage();
                                if (archiveResponse)
                                {
                                    await Utility.ShortAlert(AppResource.LectureArchiveMessage);
                                    this.ShowMultiSelectListView(false, "");
                                    await this.FetchLectures();
                                    Analytics.TrackEvent("Library_Lecture_Archived");
                                }
                                else
                                {
                                    // Throwing sends the failure into the catch below, which hides
                                    // the loader, shows the exception's message and logs it, so
                                    // every failure ends the same way.
                                    throw new Exception(AppResource.SystemSomethingWrongMessage);
                                }
                            }
                            else
                            {
                                throw new Exception("Please select only archive lectures");
                            }
                        }
                        catch (Exception e)
                        {
                            await Utility.HideLoadingPage();
                            await Utility.ShortAlert(e.Message);
                            e.AnalyticsLogError("Error while archiving lectures from multiselect view.");
                        }
                        return;
                    }
                    #endregion

                    #region Unarchive Lectures
                    if (MultiSelectButtonName == "Unarchive")
                    {
                        await Utility.ShowLoadingPage();
                        bool archiveResponse = false;
                        try
                        {
                            // Same all-or-nothing rule reversed: every picked lecture must already
                            // be archived, otherwise the catch shows the "only UnArchive" message.
                            if (SelectedLectureItems.Where(p => p.IsArchived == true).ToList().Count == SelectedLectureItems.Count)
                            {
                                var archiveLectureReq = new ArchiveLectureRequest(SelectedLectureItems.Select(x => x.LectureId).ToList(), false);
                                archiveResponse = await _mobileApi.SetLectureArchive(archiveLectureReq);
                                await Utility.HideLoadingPage();
                                if (archiveResponse)
                                {
                                    await Utility.ShortAlert(AppResource.LectureUnarchiveMessage);
                                    this.ShowMultiSelectListView(false, "");
                                    await this.FetchLectures();
                                }
                                else
                                {
                                    throw new Exception(AppResource.SystemSomethingWrongMessage);
                                }
                            }
                            else
                            {
                                throw new Exception("Please select only UnArchive lectures");
                            }
                        }
                        catch (Exception e)
                        {
                            await Utility.HideLoadingPage();
                            await Utility.ShortAlert(e.Message);
                            e.AnalyticsLogError("Error while Un-archiving lectures from multiselect view.");
                        }
                        return;
                    }
                    #endregion

                    #region Remove download
                    if (MultiSelectButtonName == "Remove Download")
                    {
                        // Deletes only local download records, shows no loader and needs no
                        // network. On success, leaving multi-select also reloads the list.
                        var isUpdate = await LectureGroup.DeleteMultipleDownloadedLectures(SelectedLectureItems.Select(x => x.LectureId).ToList());
                        if (isUpdate)
                        {
                            ShowMultiSelectListView(false, "");
                            await Utility.ShortAlert(AppResource.LectureRemoveDownloadMessage);
                        }
                        else
                        {
                            await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                        }
                        return;
                    }
                    #endregion

                    #region Add to playlist
                    if (MultiSelectButtonName == "Add to Playlist")
                    {
                        // A known target playlist means a direct API add; without one, the popup
                        // opens so the user can choose an existing playlist or name a new one.
                        if (PlaylistIDToAddLectures > 0)
                        {
                            await Utility.ShowLoadingPage();

                            try
                            {
                                AddLecturesRequest playlistReq = new AddLecturesRequest(PlaylistIDToAddLectures, SelectedLectureItems.Select(x => x.LectureId).ToList());
                                var addResponse = await _mobileApi.AddLecturesToPlaylist(playlistReq);
                                // Any status other than success is turned into an exception, so
                                // both the failure status and a network error reach the same
                                // alert.
                                if (!addResponse.IsSuccessStatusCode)
                                {
                                    throw new Exception(AppResource.LecturesAddingToPlaylistFailedMessage);
                                }
                                await Utility.HideLoadingPage();

                                await Utility.ShortAlert(AppResource.LecturesAddedToPlaylistMessage, shortAlertDelay);

                                // On iOS the refresh request waits 2000 ms (shortAlertDelay *
                                // activityIndicatorDelay) after the alert; other platforms send it
                                // at once.
                                if (Device.RuntimePlatform == Device.iOS)
                                {
                                    await Task.Delay(shortAlertDelay * activityIndicatorDelay);
                                }

                                MessagingCenter.Send(this, Constants.kRefreshPlaylist);
                            }
                            catch (ApiException apiExp)
                            {
                                await Utility.HideLoadingPage();
                                var responseObj = JsonConvert.DeserializeObject<object>(apiExp.Content);
                                await Utility.ShortAlert(AppResource.LecturesAddingToPlaylistFailedMessage, shortAlertDelay);
                                apiExp.AnalyticsLogError("Error while adding lectures to playlist.");
                            }
                            catch (Exception ex)
                            {
                                await Utility.HideLoadingPage();
                                await Utility.ShortAlert(AppResource.LecturesAddingToPlaylistFailedMessage, shortAlertDelay);
                                ex.AnalyticsLogError("Error while adding lectures to playlist.");
                            }

                            // Runs after success and after either catch, so multi-select always
                            // closes and the search callback always fires once the direct add has
                            // been tried.
                            ShowMultiSelectListView(false, "");

                            if (searchNavigationCB != null)
                            {
                                searchNavigationCB();
                            }
                        }
                        else
                        {
                            ShowAddToPlayListPopUp = true;
                        }
                        return;
                    }
                    #endregion

                    #region Remove playlist
                    // Compared with the localized resource text, the same value the overflow
                    // "remove from playlist" option passes to ShowMultiSelectListView.
                    if (MultiSelectButtonName == AppResource.PlaylistLectureRemoveMessage)
                    {
                        // No loader is shown here. A thrown error is only logged and leaves the
                        // flag false, so the generic error alert below covers both a false result
                        // and an exception. PlaylistObj must be set, because its id goes into the
                        // request.
                        bool archiveResponse = false;
                        try
                        {
                            RemoveLectureFromPlaylistRequest playlistReq = new RemoveLectureFromPlaylistRequest
                            {
                                LectureIds = SelectedLectureItems.Select(x => x.LectureId).ToList(),
                                PlaylistId = PlaylistObj.playListID
                            };

                            archiveResponse = await _mobileApi.RemoveLecturesFromPlaylist(playlistReq);
                        }
                        catch (Exception ex)
                        {
                            ex.AnalyticsLogError("Error while removing lectures from playlist.");
                        }

                        if (archiveResponse)
                        {
                            await Utility.ShortAlert(AppResource.PlaylistLectureRemovedMessage);
                            this.ShowMultiSelectListView(false, "");
                            await this.FetchLectures();
                        }
                        else
                        {
                            await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                        }
                        return;
                    }
                    #endregion
                }
                else
                {
                    await Utility.ShortAlert(AppResource.LectureNotSelectedMessage);
                }
            });
            #endregion

            #region ExecuteFilterAction
            // Subscribes NavigatedHandler before navigating so it can catch the FilterPage once it
            // appears. The current filters and a FilterTypes description are serialized to JSON
            // and URI-escaped into the query string. MyLibrary and Catalog use the search-page
            // route, and every other view uses the library route.
            ExecuteFilterAction = new Command<SfButton>(
            async (btn) =>
            {
                Shell.Current.Navigated += NavigatedHandler;

                FilterTypes type = new FilterTypes();
                type.LibraryModelType = ViewModelType;
                type.TransitionModelType = TransitionModelType.Normal;
                type.SearchFields = ApiSDK.MyLibrary.SearchFields.LastLectureAccess;

                if (ViewModelType == LibraryViewType.MyLibrary || ViewModelType == LibraryViewType.Catalog)
                {
                    await Shell.Current.GoToAsync("//SearchPage/SearchResultsPage/FilterPage?DetailItemModel=" + Uri.EscapeDataString(JsonConvert.SerializeObject(SearchReq.Filters)) + "&FilterTypes=" + Uri.EscapeDataString(JsonConvert.SerializeObject(type)), false);
                }
                else
                {
                    await Shell.Current.GoToAsync("//LibraryPage/FilterPage?DetailItemModel=" + Uri.EscapeDataString(JsonConvert.SerializeObject(SearchReq.Filters)) + "&FilterTypes=" + Uri.EscapeDataString(JsonConvert.SerializeObject(type)), false);
                }
            }, (arg) =>
            {
                // Function to determine whether command can be executed or not.
                return IsFilterBtnEnabled;
            });
            #endregion

            #region RefreshControlCommand
            // Pull-to-refresh. A server request is made at most once per calendar day before the
            // lectures are reloaded. Any failure resets the indicator, hides the loader and is
            // logged.
            RefreshControlCommand = new Command(async () =>
            {
                try
                {
                    this.IsListViewRefresh = true;
                    isLoading = false;
                    // The stored value is a date string. Its default of yesterday means the first
                    // refresh ever always triggers the request.
                    var d = Preferences.Get("SignalRCurrentDate", DateTime.Today.AddDays(-1).ToString());
                    // Both sides fall at midnight, so the difference is a whole number of days.
                    // For example, a value stored today gives 0 hours and the request is skipped,
                    // while a value stored yesterday gives 24 hours and the request is made. In
                    // effect, the one-hour test means "a new day". DateTime.Parse reads the string
                    // with the same current culture that ToString wrote it in.
                    var diff = DateTime.Today - DateTime.Parse(d);
                    if (diff.TotalHours >= 1)
                    {
                        Preferences.Set("SignalRCurrentDate", DateTime.Today.ToString());
                        await Utility.ShowLoadingPage();
                        await _mobileApi.SignalRRequest();
                        await Utility.HideLoadingPage();
                    }
                    await this.FetchLectures();
                    this.IsListViewRefresh = false;
                }
                catch (Exception ex)
                {
                    this.IsListViewRefresh = false;
                    await Utility.HideLoadingPage();
                    ex.AnalyticsLogError(ex.ToString());
                }
            });
            #endregion

            #region ExecuteSortAction
            // Only opens the sort sheet through the loading-page service. The sheet's
            // OnSelectCardItem handler hides it again and applies the choice.
            ExecuteSortAction = new Command<SfButton>(
            async (btn) =>
            {
                SortByActionSheet.IsSortByShowing = true;
                DependencyService.Get<ILodingPageService>().ShowLoadingPage(SortByActionSheet);
            }, (arg) =>
            {
                // Function to determine whether command can be executed or not.
                return IsSortBtnEnabled;
            });
            #endregion

            #region ExecuteSavePlayList

            // The command parameter becomes a nullable bool; anything that is not a bool gives
            // null, which SavePlayList treats as "not from catalog".
            ExecuteSavePlayList = new Command(async (parameter) =>
            {
                await SavePlayList(parameter as bool?);
            });

            #endregion

            #region PlayListGroup
            // Runs only when playlistGroup has not been loaded yet and the device is online. It is
            // not awaited, so the constructor returns before MyPlayListGroup is filled.
            Task.Run(async () =>
            {
                if (playlistGroup == null)
                {
                    if (CrossConnectivity.Current.IsConnected)
                    {
                        playlistGroup = await _mobileApi.GetsPlaylistsByType(PlaylistGroupType.MyPlayList,AppManager.Instance.AppName);
                    }
                    if (playlistGroup != null)
                    {
                        MyPlayListGroup = playlistGroup.myPlayListGroup.ToObservableCollection();
                    }
                }
            });
            #endregion

            #region SortAction
            // Compares the chosen item's text with localized resource strings and sets the button
            // label, the sort field and the sort direction. Analytics names depend on
            // ViewModelType. Only "Cancel" leaves the request unchanged, and any text that matches
            // no branch also changes nothing but still reloads.
            SortByActionSheet.OnSelectCardItem += async (s, e) =>
            {
                string sortType = e.Type;
                if (sortType != "Cancel")
                {
                    if (sortType == AppResource.SortRelevanceActionSheetMessage)
                    {
                        SortByBtnEventText = "Sort by: Relevance";
                        SearchReq.SortField = ApiSDK.MyLibrary.SearchFields.Relevance;
                        SearchReq.SortDirection = SortDirectionEnum.Ascending;
                        Analytics.TrackEvent("Search_Catalog_SortBy_Relevance");
                    }
                    else if (sortType == AppResource.SortPubDateNewToOldActionSheetMessage)
                    {
                        SortByBtnEventText = "Sort by: Newest to Oldest";
                        SearchReq.SortField = ApiSDK.MyLibrary.SearchFields.OriginalPublicationDate;
                        SearchReq.SortDirection = SortDirectionEnum.Descending;
                        if (ViewModelType == LibraryViewType.Catalog)
                        {
                            Analytics.TrackEvent("Search_Catalog_SortBy_New_Old");
                        }
                        else if (ViewModelType == LibraryViewType.MyLibrary)
                        {
                            Analytics.TrackEvent("Search_MyLibrary_SortBy_New_Old");
                        }
                        else
                        {
                            Analytics.TrackEvent("Library_SortBy_New_Old");
                        }
                    }
                    else if (sortType == AppResource.SortPubDateOldToNewActionSheetMessage)
                    {
                        SortByBtnEventText = "Sort by: Oldest to Newest";
                        SearchReq.SortField = ApiSDK.MyLibrary.SearchFields.OriginalPublicationDate;
                        SearchReq.SortDirection = SortDirectionEnum.Ascending;
                        if (ViewModelType == LibraryViewType.Catalog)
                        {
                            Analytics.TrackEvent("Search_Catalog_SortBy_Old_New");
                        }
                        else if (ViewModelType == LibraryViewType.MyLibrary)
                        {
                            Analytics.TrackEvent("Search_MyLibrary_SortBy_Old_New");
                        }
                        else
                        {
                            Analytics.TrackEvent("MyLibrary_SortBy_Old_New");
                        }
                    }
                    else if (sortType == AppResource.SortHighestRatedActionSheetMessage)
                    {
                        SortByBtnEventText = "Sort by: Highest Rated";
                        SearchReq.SortField = ApiSDK.MyLibrary.SearchFields.Rating;
                        SearchReq.SortDirection = SortDirectionEnum.Descending;
                        if (ViewModelType == LibraryViewType.Catalog)
                        {
                            Analytics.TrackEvent("Search_Catalog_SortBy_HighestRated");
                        }
                        else if (ViewModelType == LibraryViewType.MyLibrary)
                        {
                            Analytics.TrackEvent("Search_MyLibrary_SortBy_HighestRated");
                        }
                        else
                        {
                            Analytics.TrackEvent("Library_SortBy_HighestRated");
                        }
                    }
                    else if (sortType == AppResource.SortCreditsHighestToLowestActionSheetMessage)
                    {
                        SortByBtnEventText = "Sort by: Credits (Highest to Lowest)";
                        SearchReq.SortField = ApiSDK.MyLibrary.SearchFields.Credits;
                        SearchReq.SortDirection = SortDirectionEnum.Descending;
                        if (ViewModelType == LibraryViewType.Catalog)
                        {
                            Analytics.TrackEvent("Search_Catalog_SortBy_Credits_High_Low");
                        }
                        else if (ViewModelType == LibraryViewType.MyLibrary)
                        {
                            Analytics.TrackEvent("Search_MyLibrary_SortBy_Credits_High_Low");
                        }
                        else
                        {
                            Analytics.TrackEvent("Library_SortBy_Credits_High_Low");
                        }
                    }
                    else if (sortType == AppResource.SortCreditsLowestToHighestActionSheetMessage)
                    {
                        SortByBtnEventText = "Sort by: Credits (Lowest to Highest)";
                        SearchReq.SortField = ApiSDK.MyLibrary.SearchFields.Credits;
                        SearchReq.SortDirection = SortDirectionEnum.Ascending;
                        if (ViewModelType == LibraryViewType.Catalog)
                        {
                            Analytics.TrackEvent("Search_Catalog_SortBy_Credits_Low_High");
                        }
                        else if (ViewModelType == LibraryViewType.MyLibrary)
                        {
                            Analytics.TrackEvent("Search_MyLibrary_SortBy_Credits_Low_High");
                        }
                        else
                        {
                            Analytics.TrackEvent("Library_SortBy_Credits_Low_High");
                        }
                    }
                    else if (sortType == AppResource.SortCourseNameAZActionSheetMessage)
                    {
                        SortByBtnEventText = "Sort by: Course Name (A-Z)";
                        SearchReq.SortField = ApiSDK.MyLibrary.SearchFields.LectureName;
                        SearchReq.SortDirection = SortDirectionEnum.Ascending;
                        if (ViewModelType == LibraryViewType.Catalog)
                        {
                            Analytics.TrackEvent("Catalog_Search_SortBy_Name_A_Z");
                        }
                        else if (ViewModelType == LibraryViewType.MyLibrary)
                        {
                            Analytics.TrackEvent("Search_MyLibrary_SortBy_Name_A_Z");
                        }
                        else
                        {
                            Analytics.TrackEvent("Library_SortBy_Name_A_Z");
                        }
                    }
                    else if (sortType == AppResource.SortCourseNameZAActionSheetMessage)
                    {
                        SortByBtnEventText = "Sort by: Course Name (Z-A)";
                        SearchReq.SortField = ApiSDK.MyLibrary.SearchFields.LectureName;
                        SearchReq.SortDirection = SortDirectionEnum.Descending;
                        if (ViewModelType == LibraryViewType.Catalog)
                        {
                            Analytics.TrackEvent("Search_Catalog_SortBy_Name_Z_A");
                        }
                        else if (ViewModelType == LibraryViewType.MyLibrary)
                        {
                            Analytics.TrackEvent("Search_MyLibrary_SortBy_Name_Z_A");
                        }
                        else
                        {
                            Analytics.TrackEvent("Library_SortBy_Name_Z_A");
                        }
                    }
                }

                // The sheet is hidden for every choice, Cancel included, before any reload starts.
                DependencyService.Get<ILodingPageService>().HideLoadingPage();

                SortByActionSheet.IsSortByShowing = false;

                if (e.Type != "Cancel")
                {
                    // Keeps the sheet's returned list, so the next opening shows the current
                    // choice as selected. The `as` cast gives null if the result has another type.
                    // The reload then uses the default page of 1.
                    SortByActionSheet.SortByModelList = e.Result as ObservableCollection<SortByModel>;
                    await this.FetchLectures();
                }
            };
            #endregion
        }

        /// <summary>
        /// Handles every card action by CardSelectionType. The whole body sits in one try, so any
        /// failure is only logged and the user sees nothing unless a branch shows its own alert.
        /// </summary>
        async public void CarViewOptions(LibraryForSP librarySp, CardSelectionType type)
        {
            try
            {
                if (type == CardSelectionType.AudioPlayer)
                {
                    // Offline playback is allowed only in the Downloaded view, or in the Playlist
                    // view when PlaylistObj is marked downloaded. For example, an offline Playlist
                    // view with isDownloaded false returns here, and an offline Downloaded view
                    // goes on.
                    if (!InternetConnectivity.Instance.IsConnected)
                    {
                        if ((ViewModelType == LibraryViewType.Playlist && PlaylistObj.isDownloaded == false) || (ViewModelType != LibraryViewType.Downloaded && ViewModelType != LibraryViewType.Playlist))
                        {
                            // GestureTap is cleared on this early return and again after the
                            // player opens, so both outcomes leave it false.
                            Constants.GestureTap = false;
                            return;
                        }
                    }

                    #region Audio Player
                    var nextPage = NorveLix.Views.Player.AudioPlayerPage.AudioPlayerPageInstance();


                    // Catalog and MostPopularCatalog queue only the tapped lecture and start at
                    // index 0. Every other view queues the whole list and starts at the tapped
                    // card. For example, with lectures A, B and C and a tap on B, the ids are [A,
                    // B, C] and the start index is 1, while a catalog view gets [B] and index 0.
                    nextPage.LectureIds = (ViewModelType == LibraryViewType.Catalog || ViewModelType == LibraryViewType.MostPopularCatalog) ? Lectures.Where(p => p.LectureId == librarySp.LectureId).ToObservableCollection().Select(c => c.LectureId).ToList() : Lectures.Select(c => c.LectureId).ToList();
                    // PlayAll and PlaySingle are both cleared for a normal tap. The autoplay
                    // branch below differs only by setting PlaySingle to true.
                    Constants.PlaySingle = false;
                    Constants.PlayAll = false;
                    await nextPage.startPlaylingLecture((ViewModelType == LibraryViewType.Catalog || ViewModelType == LibraryViewType.MostPopularCatalog) ? Lectures.Where(p => p.LectureId == librarySp.LectureId).ToObservableCollection() : Lectures, (ViewModelType == LibraryViewType.Catalog || ViewModelType == LibraryViewType.MostPopularCatalog) ? 0 : Lectures.IndexOf(librarySp));

                    MiniAudioPlayerViewModel.SetAudioPlayerInstance(nextPage);

                    // On iOS the player is shown through the AudioPlayerInterface service. Other
                    // platforms push it as a modal page on the Shell navigation stack.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        DependencyService.Get<AudioPlayerInterface>().ShowLoadingPage(nextPage);
                    }
                    else
                    {
                        await Shell.Current.Navigation.PushModalAsync(nextPage);
                    }

                    Constants.GestureTap = false;

                    // Each view type sends its own analytics event name. Downloaded and Catalog
                    // send none, and any type not listed falls through to the default with no
                    // event.
                    switch (ViewModelType)
                    {
                        case LibraryViewType.Downloaded:
                        case LibraryViewType.Catalog:
                            // no analytic events
                            break;
                        case LibraryViewType.All:
                            Analytics.TrackEvent("Library_All_AudioPlaying");
                            break;
                        case LibraryViewType.Added:
                            Analytics.TrackEvent("Library_Added_AudioPlaying");
                            break;
                        case LibraryViewType.Archived:
                            Analytics.TrackEvent("Library_Archived_AudioPlaying");
                            break;
                        case LibraryViewType.LastPlayed:
                            Analytics.TrackEvent("Library_LastPlayed_AudioPlaying");
                            break;
                        case LibraryViewType.MyLibrary:
                            Analytics.TrackEvent("Search_MyLibrary_AudioPlaying");
                            break;
                        case LibraryViewType.Playlist:
                            Analytics.TrackEvent("Playlist_Lecture_AudioPlaying");
                            break;
                        case LibraryViewType.MostPopular:
                            Analytics.TrackEvent("Search_MostPopular_AudioPlaying");
                            break;
                        case LibraryViewType.MostPopularCatalog:
                            Analytics.TrackEvent("Search_MostPopularCatalog_AudioPlaying");
                            break;
                        case LibraryViewType.ReadyForTesting:
                            Analytics.TrackEvent("Search_ReadyForTesting_AudioPlaying");
                            break;
                        default:
                            break;
                    };
                    #endregion
                }
                else if (type == CardSelectionType.AudioPlayerAutoplay)
                {
                    // Same offline rule as the normal player: only downloaded content may autoplay
                    // without a connection.
                    if (!InternetConnectivity.Instance.IsConnected)
                    {
                        if ((ViewModelType == LibraryViewType.Playlist && PlaylistObj.isDownloaded == false) || (ViewModelType != LibraryViewType.Downloaded && ViewModelType != LibraryViewType.Playlist))
                        {
                            Constants.GestureTap = false;
                            return;
                        }
                    }

                    #region Audio Autoplay
                    var nextPage = NorveLix.Views.Player.AudioPlayerPage.AudioPlayerPageInstance();

                    nextPage.LectureIds = (ViewModelType == LibraryViewType.Catalog || ViewModelType == LibraryViewType.MostPopularCatalog) ? Lectures.Where(p => p.LectureId == librarySp.LectureId).ToObservableCollection().Select(c => c.LectureId).ToList() : Lectures.Select(c => c.LectureId).ToList();
                    Constants.PlayAll = false;
                    // PlaySingle set to true is the only difference from the AudioPlayer branch;
                    // the queue, the start index, the presentation and the analytics are built the
                    // same way.
                    Constants.PlaySingle = true;
                    await nextPage.startPlaylingLecture((ViewModelType == LibraryViewType.Catalog || ViewModelType == LibraryViewType.MostPopularCatalog) ? Lectures.Where(p => p.LectureId == librarySp.LectureId).ToObservableCollection() : Lectures, (ViewModelType == LibraryViewType.Catalog || ViewModelType == LibraryViewType.MostPopularCatalog) ? 0 : Lectures.IndexOf(librarySp));

                    MiniAudioPlayerViewModel.SetAudioPlayerInstance(nextPage);

                    if (Device.RuntimePlatform == "iOS")
                    {
                        DependencyService.Get<AudioPlayerInterface>().ShowLoadingPage(nextPage);
                    }
                    else
                    {
                        await Shell.Current.Navigation.PushModalAsync(nextPage);
                    }

                    Constants.GestureTap = false;

                    switch (ViewModelType)
                    {
                        case LibraryViewType.Downloaded:
                        case LibraryViewType.Catalog:
                            // no analytic events
                            break;
                        case LibraryViewType.All:
                            Analytics.TrackEvent("Library_All_AudioPlaying");
                            break;
                        case LibraryViewType.Added:
                            Analytics.TrackEvent("Library_Added_AudioPlaying");
                            break;
                        case LibraryViewType.Archived:
                            Analytics.TrackEvent("Library_Archived_AudioPlaying");
                            break;
                        case LibraryViewType.LastPlayed:
                            Analytics.TrackEvent("Library_LastPlayed_AudioPlaying");
                            break;
                        case LibraryViewType.MyLibrary:
                            Analytics.TrackEvent("Search_MyLibrary_AudioPlaying");
                            break;
                        case LibraryViewType.Playlist:
                            Analytics.TrackEvent("Playlist_Lecture_AudioPlaying");
                            break;
                        case LibraryViewType.MostPopular:
                            Analytics.TrackEvent("Search_MostPopular_AudioPlaying");
                            break;
                        case LibraryViewType.MostPopularCatalog:
                            Analytics.TrackEvent("Search_MostPopularCatalog_AudioPlaying");
                            break;
                        case LibraryViewType.ReadyForTesting:
                            Analytics.TrackEvent("Search_ReadyForTesting_AudioPlaying");
                            break;
                        default:
                            break;
                    };
                    #endregion
                }
                else if (type == CardSelectionType.AddToPlaylist)
                {
                    #region Add to playlist
                    // Reuses the multi-select save path with a one-item selection, so SavePlayList
                    // and SaveToLibrary act on just this card.
                    this.SelectedLectureItems = new ObservableCollection<LibraryForSP>();
                    this.SelectedLectureItems.Add(librarySp);
                    ShowAddToPlayListPopUp = true;
                    #endregion
                }
                else if (type == CardSelectionType.SamplePlayer)
                {
                    #region Sample Player
                    // The sample player starts straight from the card's lecture. There is no
                    // connectivity check and no queue.
                    var nextPage = new SampleAudioPlayerPage();
                    nextPage.StartPlaylingLecture(librarySp, true);
                    await Shell.Current.Navigation.PushModalAsync(nextPage);
                    Analytics.TrackEvent("Search_Sample_AudioPlaying");
                    #endregion
                }
                else if (type == CardSelectionType.Download)
                {
                    #region Download
                    LibraryForSP lectureObj = librarySp;
                    // Stored so DownloadFileCompleted can still find this object if the list is
                    // reloaded while the file downloads.
                    Lecture = lectureObj;

                    if (!CrossConnectivity.Current.IsConnected)
                    {
                        await Utility.ShortAlert("Please check your internet connection");
                        return;
                    }
                    // Only one download may run at a time, and a second request while the client
                    // is busy is refused with an alert.
                    if (webClient != null && webClient.IsBusy)
                    {
                        await Utility.ShortAlert("Web client is busy, Please try again later");
                        return;
                    }
                    try
                    {
                        // Before any network work, the lecture is saved as "downloading" with no
                        // local file and no playlist, and the save must report exactly one row. If
                        // anything after this point fails, the record is deleted again through
                        // DeleteMultipleDownloadedLectures.
                        lectureObj.ID = 0;
                        lectureObj.PlaylistID = null;
                        lectureObj.LocalAudioFilename = null;
                        lectureObj.isDownloading = true;
                        lectureObj.isDownloaded = false;

                        if (await App.Database.SaveLectureAsync(lectureObj) != 1)
                        {
                            throw new Exception("Error while saving into database");
                        }

                        await Utility.ShowLoadingPage();
                        // Asks the API for the lecture's private audio URL, with the loader shown
                        // only around this call.
                        var response = await _mobileApi.GetDownloadLectureAudio(lectureObj.LectureId);
                        await Utility.HideLoadingPage();

                        // Missing, null or empty privateUrl counts as a failure, and the row saved
                        // above is deleted again.
                        if (response != null && response.privateUrl != null && response.privateUrl.Length > 0)
                        {
                            Uri uri = new Uri(response.privateUrl);
                            // The local name is the lecture id followed by
                            // Constants.kAudioFileFormat. DownloadFileCompleted rebuilds the same
                            // name when it records LocalAudioFilename, so the two must stay in
                            // step.
                            string audioFileName = lectureObj.LectureId + Constants.kAudioFileFormat;
                            string localFilePath = System.IO.Path.Combine(Constants.kLocalAudioPath, audioFileName);

                            if (webClient == null)
                            {
                                webClient = new WebClient();
                            }
                            // The event arguments don't carry a lecture id, so both handlers read
                            // the id back from the "LectureId" query-string entry added below.
                            webClient.DownloadFileCompleted += DownloadFileCompleted;
                            webClient.DownloadProgressChanged += wc_DownloadProgressChanged;
                            webClient.QueryString.Add("LectureId", "" + lectureObj.LectureId);

                            // DownloadFileAsync returns at once; the outcome arrives later in
                            // DownloadFileCompleted. The start message lets lecture cards show
                            // their downloading state.
                            webClient.DownloadFileAsync(uri, localFilePath);
                            MessagingCenter.Send(this, Constants.kLectureStartLectureDownloadIdentifier, (long)lectureObj.LectureId);
                        }
                        else
                        {
                            await LectureGroup.DeleteMultipleDownloadedLectures(new List<int> { lectureObj.LectureId });
                            await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                        }

                    }
                    catch (Exception ex)
                    {
                        // Every failure in the download setup tells the cards the download failed,
                        // drops the client, hides the loader, removes the saved record and shows
                        // the exception's message.
                        MessagingCenter.Send(this, Constants.kLectureExceptionWhileDownloadIdentifier, (long)lectureObj.LectureId);
                        webClient = null;
                        await Utility.HideLoadingPage();
                        await LectureGroup.DeleteMultipleDownloadedLectures(new List<int> { lectureObj.LectureId });
                        await Utility.ShortAlert(ex.Message);
                        ex.AnalyticsLogError("Error while downloading lectures.");
                    }
                }
                #endregion
                else if (type == CardSelectionType.DownloadCancel)
                {
                    #region DownloadCancel
                    // WebClient.CancelAsync raises DownloadFileCompleted with Cancelled set, and
                    // that handler removes the record. The cancel message is sent even when no
                    // client exists.
                    if (webClient != null)
                    {
                        webClient.CancelAsync();
                    }

                    MessagingCenter.Send(this, Constants.kLectureCancelDownloadIdentifier, (long)librarySp.LectureId);
                    #endregion
                }
                else if (type == CardSelectionType.Overflow)
                {
                    #region Overflow
                    // The overflow menu is not offered offline; the tap is ignored with no alert.
                    if (!InternetConnectivity.Instance.IsConnected)
                    {
                        return;
                    }

                    // Callback for the overflow sheet. The archive, remove and add-to-playlist
                    // choices do no work here: they switch the list to multi-select with a label,
                    // and the user's later submit picks the matching ExecuteMultiSelectSubmit
                    // branch.
                    Action<LibraryForSP, OverflowEventType> OverflowActionSelected = async (lectureObj, rType) =>
                    {
                        switch (rType)
                        {
                            case OverflowEventType.MoreInformation:
                                if (lectureObj != null)
                                {
                                    // Loads the extra properties of the tapped card's lecture
                                    // before MoreInformationPage shows its name and education
                                    // objectives.
                                    await librarySp.LoadLibraryProperties();
                                    NorveLix.Views.Player.MoreInformationPage myPage = new NorveLix.Views.Player.MoreInformationPage();
                                    myPage.InitForm(librarySp.LectureName, librarySp.LectureEducationObjectives);
                                    await Shell.Current.Navigation.PushModalAsync(myPage);
                                }
                                break;
                            case OverflowEventType.AddToPlaylist:
                                ShowMultiSelectListView(true, "Add to Playlist");
                                break;
                            case OverflowEventType.Rate:
                                // LectureLength - (LectureLength - Bookmark) reduces to Bookmark,
                                // so rating is refused when the bookmark is under 60. This is the
                                // same threshold that greys out the Rate item in the menu built
                                // below.
                                if ((lectureObj.LectureLength - (lectureObj.LectureLength - lectureObj.Bookmark)) < 60)
                                {
                                    await Utility.ShortAlert(AppResource.LectureRateErrorMessage);
                                }
                                else
                                {
                                    // Cancel or a value of zero does nothing. Otherwise the value
                                    // is sent as an integer through Convert.ToInt32, which rounds
                                    // halves to even: 3.5 becomes 4 and 2.5 becomes 2. A
                                    // successful update reloads the list; a false result or an
                                    // error shows an alert.
                                    Action<RateEventType, LibraryForSP, double> RateActionSelected = async (rType, rLectureObj, rRateValue) =>
                                    {
                                        bool isRatingUpdated = false;
                                        if (rType != RateEventType.Cancel)
                                        {
                                            if (rRateValue > 0)
                                            {
                                                await Utility.ShowLoadingPage();
                                                try
                                                {
                                                    var reqLectureRating = new LectureRatingRequest(rLectureObj.LectureId, rLectureObj.CustomerId, Convert.ToInt32(rRateValue));
                                                    isRatingUpdated = await _mobileApi.SetLectureRating(reqLectureRating);
                                                }
                                                catch (Exception e)
                                                {
                                                    e.AnalyticsLogError("Error while updating lecture rating to the API.");
                                                }
                                                await Utility.HideLoadingPage();

                                                if (isRatingUpdated == true)
                                                {
                                                    Analytics.TrackEvent("Library_Lecture_Rated", new Dictionary<string, string>{ { "RatedValue",rRateValue.ToString() } });
                                                    await Utility.ShortAlert(AppResource.LectureRatingUpdatedMessage);
                                                    await this.FetchLectures();
                                                }
                                                else
                                                {
                                                    await Application.Current.MainPage.DisplayAlert(AppResource.SystemAlert, AppResource.SystemSomethingWrongMessage, AppResource.SystemOK);
                                                }
                                            }
                                        }
                                    };

                                    await RateActionSheet.ShowRatePage(lectureObj, RateActionSelected);
                                }
                                break;
                            case OverflowEventType.Share:
                                try
                                {
                                    // Uses PlaylistObj's id together with the lecture id.
                                    // Double-quote characters in the returned text become spaces
                                    // and are then trimmed, so "abc" wrapped in quotes becomes
                                    // abc. A missing PlaylistObj, or any other failure, ends in
                                    // the generic alert.
                                    var url = await _mobileApi.GetShareUrl(PlaylistObj.playListID, lectureObj.LectureId);
                                    url = url.Replace('"', ' ').Trim();

                                    await Share.RequestAsync(new ShareTextRequest()
                                    {
                                        Uri = url,
                                        Title = lectureObj.LectureNameWithOutHTML
                                    });
                                }
                                catch (Exception ex)
                                {
                                    await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                                    ex.AnalyticsLogError("Error while sharing lecture through Native share intent.");
                                }
                                break;
                            case OverflowEventType.Archive:
                                ShowMultiSelectListView(true, "Archive");
                                break;
                            case OverflowEventType.unArchive:
                                ShowMultiSelectListView(true, "Unarchive");
                                break;
                            case OverflowEventType.RemoveDownloadedLecture:
                                ShowMultiSelectListView(true, "Remove Download");
                                break;
                            case OverflowEventType.RemoveFromPlaylist:
                                ShowMultiSelectListView(true, AppResource.PlaylistLectureRemoveMessage);
                                break;
                            default:
                                break;
                        }
                    };

                    LibraryForSP lectureObj = librarySp;
                    // Checking if a lecture is downloaded or not for different tabs
                    var downloadedLecture = await App.Database.GetLectureAsyncById(lectureObj.LectureId);

                    ObservableCollection<NorveLix.Models.SortByModel> SortByModelList = null;
                    // "played" is the bookmark position itself. Rating is offered only when this is 60
                    // or more. Example: length 1800 and bookmark 45 give played = 45, so Rate is shown
                    // but not selectable.
                    int played = lectureObj.Bookmark;
                    if (ViewModelType == LibraryViewType.Playlist)
                    {
                        // In playlists, the archive option depends on the selected tab found by
                        // IsByBelneLio. Remove from Playlist appears only when neither the
                        // downloaded nor the tab condition holds.
                        bool isByBelneLio = IsByBelneLio();
                        // Playlist menu by case: downloaded with ByBelneLio gives More
                        // Information, Rate, Share, Archive/Unarchive and Remove Download;
                        // downloaded only gives the same without archiving; ByBelneLio only gives
                        // the first four. The Archive item's text and event type follow
                        // lectureObj.IsArchived.
                        if (lectureObj.isDownloaded || downloadedLecture != null)
                        {
                            if (isByBelneLio)
                            {
                                SortByModelList = new ObservableCollection<SortByModel>{
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = true, Name = "More Information",  type = OverflowEventType.MoreInformation
                                                                                    },
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = played>=60, Name = "Rate",  type = OverflowEventType.Rate
                                                                                    },
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = true, Name = "Share",  type = OverflowEventType.Share
                                                                                    },
                                                                                new SortByModel{
                                                                                        Id = 0, IsSelected = true, Name = lectureObj.IsArchived ? "Unarchive" : "Archive",  type = lectureObj.IsArchived ? OverflowEventType.unArchive : OverflowEventType.Archive
                                                                                    },
                                                                                new SortByModel{
                                                                                        Id = 0, IsSelected = true, Name = AppResource.PlaylistLectureRemoveDownloadMessage,  type = OverflowEventType.RemoveDownloadedLecture
                                                                                    }
                                                                                };
                            }
                            else
                            {
                                SortByModelList = new ObservableCollection<SortByModel>{
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = true, Name = "More Information",  type = OverflowEventType.MoreInformation
                                                                                    },
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = played>=60, Name = "Rate",  type = OverflowEventType.Rate
                                                                                    },
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = true, Name = "Share",  type = OverflowEventType.Share
                                                                                    },
                                                                                new SortByModel{
                                                                                        Id = 0, IsSelected = true, Name = AppResource.PlaylistLectureRemoveDownloadMessage,  type = OverflowEventType.RemoveDownloadedLecture
                                                                                    }
                                                                                };
                            }
                        }
                        else if (isByBelneLio)
                        {
                            SortByModelList = new ObservableCollection<SortByModel>{
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = true, Name = "More Information",  type = OverflowEventType.MoreInformation
                                                                                    },
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = played>=60, Name = "Rate",  type = OverflowEventType.Rate
                                                                                    },
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = true, Name = "Share",  type = OverflowEventType.Share
                                                                                    },
                                                                                new SortByModel{
                                                                                        Id = 0, IsSelected = true, Name = lectureObj.IsArchived ? "Unarchive" : "Archive",  type = lectureObj.IsArchived ? OverflowEventType.unArchive : OverflowEventType.Archive
                                                                                    }
                                                                                };
                        }
                        else
                        {
                            SortByModelList = new ObservableCollection<SortByModel>{
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = true, Name = "More Information",  type = OverflowEventType.MoreInformation
                                                                                    },
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = true, Name = AppResource.PlaylistLectureRemoveMessage,  type = OverflowEventType.RemoveFromPlaylist
                                                                                    },
                                                                                        new SortByModel{
                                                                                        Id = 0, IsSelected = played>=60, Name = "Rate",  type = OverflowEventType.Rate
                                                                                    },
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = true, Name = "Share",  type = OverflowEventType.Share
                                                                                    },
                                                                                new SortByModel{
                                                                                        Id = 0, IsSelected = true, Name = lectureObj.IsArchived ? "Unarchive" : "Archive",  type = lectureObj.IsArchived ? OverflowEventType.unArchive : OverflowEventType.Archive
                                                                                    }
                                                                                };
                        }
                    }
                    else
                    {
                        // In the Archived view, the list built here survives only for lectures
                        // that aren't downloaded. The chain below never matches a non-downloaded
                        // lecture in the Archived view.
                        if (ViewModelType == LibraryViewType.Archived)
                        {
                            if (lectureObj.isDownloaded || downloadedLecture != null)
                            {
                                SortByModelList = new ObservableCollection<SortByModel>{
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = true, Name = "More Information",  type = OverflowEventType.MoreInformation
                                                                                    },
                                                                                    new SortByModel{
                                                                                    Id = 0, IsSelected = played>=60, Name = "Rate",  type = OverflowEventType.Rate
                                                                                    },
                                                                                        new SortByModel{
                                                                                        Id = 0, IsSelected = true, Name = lectureObj.IsArchived ? "Unarchive" : "Archive",  type = lectureObj.IsArchived ? OverflowEventType.unArchive : OverflowEventType.Archive
                                                                                    },
                                                                                new SortByModel{
                                                                                        Id = 0, IsSelected = true, Name = AppResource.PlaylistLectureRemoveDownloadMessage,  type = OverflowEventType.RemoveDownloadedLecture
                                                                                    }
                                                                                };
                            }
                            else
                            {
                                SortByModelList = new ObservableCollection<SortByModel>{
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = true, Name = "More Information",  type = OverflowEventType.MoreInformation
                                                                                    },
                                                                                 new SortByModel{
                                                                                    Id = 0, IsSelected = played>=60, Name = "Rate",  type = OverflowEventType.Rate
                                                                                    },
                                                                                        new SortByModel{
                                                                                        Id = 0, IsSelected = true, Name = lectureObj.IsArchived ? "Unarchive" : "Archive",  type = lectureObj.IsArchived ? OverflowEventType.unArchive : OverflowEventType.Archive
                                                                                    }
                                                                                };
                            }
                        }
                        // The Downloaded view always gets the same four items: More Information,
                        // Add to Playlist, Rate and Remove Download. It has no Share and no
                        // archive option.
                        if (ViewModelType == LibraryViewType.Downloaded)
                        {
                            SortByModelList = new ObservableCollection<SortByModel>{
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = true, Name = "More Information",  type = OverflowEventType.MoreInformation
                                                                                    },
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = true, Name = "Add to Playlist",  type = OverflowEventType.AddToPlaylist
                                                                                    },
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = played>=60, Name = "Rate",  type = OverflowEventType.Rate
                                                                                    },
                                                                                new SortByModel{
                                                                                        Id = 0, IsSelected = true, Name = AppResource.PlaylistLectureRemoveDownloadMessage,  type = OverflowEventType.RemoveDownloadedLecture
                                                                                    }
                                                                                };
                        }
                        else if (lectureObj.isDownloaded || downloadedLecture != null)
                        {
                            SortByModelList = new ObservableCollection<SortByModel>{
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = true, Name = "More Information",  type = OverflowEventType.MoreInformation
                                                                                    },
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = true, Name = "Add to Playlist",  type = OverflowEventType.AddToPlaylist
                                                                                    },
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = played>=60, Name = "Rate",  type = OverflowEventType.Rate
                                                                                    },
                                                                                new SortByModel{
                                                                                        Id = 0, IsSelected = true, Name = lectureObj.IsArchived ? "Unarchive" : "Archive",  type = lectureObj.IsArchived ? OverflowEventType.unArchive : OverflowEventType.Archive
                                                                                    },
                                                                                new SortByModel{
                                                                                        Id = 0, IsSelected = true, Name = AppResource.PlaylistLectureRemoveDownloadMessage,  type = OverflowEventType.RemoveDownloadedLecture
                                                                                    }
                                                                                };
                        }
                        else if (ViewModelType != LibraryViewType.Archived)
                        {
                            SortByModelList = new ObservableCollection<SortByModel>{
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = true, Name = "More Information",  type = OverflowEventType.MoreInformation
                                                                                    },
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = true, Name = "Add to Playlist",  type = OverflowEventType.AddToPlaylist
                                                                                    },
                                                                                new SortByModel{
                                                                                    Id = 0, IsSelected = played>=60, Name = "Rate",  type = OverflowEventType.Rate
                                                                                    },
                                                                                new SortByModel{
                                                                                        Id = 0, IsSelected = true, Name = lectureObj.IsArchived ? "Unarchive" : "Archive",  type = lectureObj.IsArchived ? OverflowEventType.unArchive : OverflowEventType.Archive
                                                                                    }
                                                                                };
                        }
                    }

                    // SortByModelList may still be null if no branch matched. The sheet receives
                    // the lecture, the items and the callback that runs the chosen action.
                    await OverflowActionSheet.ShowOverflowPage(lectureObj, SortByModelList, OverflowActionSelected);
                    #endregion
                }
                else if (type == CardSelectionType.MoreInformation)
                {
                    // Same information page as the overflow option, but reached directly from the
                    // card and without a connectivity check.
                    if (librarySp != null)
                    {
                        await librarySp.LoadLibraryProperties();
                        MoreInformationPage myPage = new MoreInformationPage();
                        myPage.InitForm(librarySp.LectureName, librarySp.LectureEducationObjectives);
                        await Shell.Current.Navigation.PushModalAsync(myPage);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error on library card view options");
            }
        }

        /// <summary>
        /// Turns multi-select on or off. Turning it on hides the mini player, disables filter and
        /// sort, and stores the label that later picks the submit action. Turning it off restores
        /// all of these and reloads, which also replaces any list narrowed for "Remove Download".
        /// </summary>
        public async void ShowMultiSelectListView(bool isShow, String text)
        {
            if (isShow)
            {
                MessagingCenter.Send(MiniPlayerModel.GetMiniPlayerModel(), "HideMiniPlayer");

                #region Remove download
                // For "Remove Download" the list is narrowed to the current items that also have a
                // local download row. The new list follows the database order, and the first list
                // item wins for each id.
                var getTabLectures = this.Lectures;
                if (text == "Remove Download")
                {
                    var lectures = await App.Database.GetDownloadLecturesAsync();
                    ObservableCollection<LibraryForSP> LectureList = new ObservableCollection<LibraryForSP>();
                    foreach (var downloadedLecture in lectures)
                    {
                        var l = getTabLectures.Where(l => l.LectureId.Equals(downloadedLecture.LectureId)).FirstOrDefault();
                        if (l != null)
                        {
                            LectureList.Add(l);
                        }
                    }

                    if (LectureList != null)
                    {
                        this.Lectures = LectureList;
                    }

                    if (this.Lectures == null || this.Lectures.Count == 0)
                    {
                        this.IsEmpty = true;
                    }
                }
                #endregion

                IsFilterBtnEnabled = false;
                IsSortBtnEnabled = false;

                IsTableviewEdited = true;

                IsMultiSelectEnabled = true;
                MultiSelectButtonName = text;

                // Multi-select takes one row off the list's span; see ListViewGridRowSpan for the
                // values per view.
                ListViewGridRowSpan = (ViewModelType == LibraryViewType.Playlist || ViewModelType == LibraryViewType.MostPopularCatalog || ViewModelType == LibraryViewType.MostPopular) ? 2 : 1;
            }
            else
            {
                MessagingCenter.Send(MiniPlayerModel.GetMiniPlayerModel(), "ShouldIShowMiniPlayer");

                IsFilterBtnEnabled = true;
                IsSortBtnEnabled = true;

                IsTableviewEdited = false;

                IsMultiSelectEnabled = false;

                ListViewGridRowSpan = (ViewModelType == LibraryViewType.Playlist || ViewModelType == LibraryViewType.MostPopularCatalog || ViewModelType == LibraryViewType.MostPopular) ? 3 : 2;

                await this.FetchLectures();
            }
        }

        /// <summary>
        /// Runs on BackgroundThread. The payload is a two-item list holding the lecture id (long)
        /// and the progress percentage (int), passed on unchanged to the progress listeners.
        /// </summary>
        private void NotifyProgressDownload(Object lists)
        {
            MessagingCenter.Send(this, Constants.kLectureDownloadProgressIdentifier, lists as List<Object>);
        }

        /// <summary>
        /// Handles the three outcomes of a download (cancelled, failed, finished) and clears the
        /// shared client at the end of all of them, so a new download can start.
        /// </summary>
        async private void DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            int lectureID = 0;
            try
            {
                // A missing or non-numeric "LectureId" entry throws here, before lectureID is set.
                // The catch then sees id 0, skips the delete and shows "Something went wrong".
                lectureID = Int32.Parse(((WebClient)sender).QueryString["LectureId"]);

                // Takes the last matching item in the current list, falling back to Lecture when
                // the list no longer has this id.
                var lectureObj = this.Lectures?.Where(x => x.LectureId == lectureID)?.LastOrDefault();
                if (lectureObj == null && Lecture != null && Lecture.LectureId == lectureID)
                {
                    lectureObj = Lecture;
                }

                if (lectureID == 0)
                {
                    throw new Exception("Something went wrong");
                }

                // A cancelled download is reported to the cards with the same exception message as
                // a failure, and its database record is removed.
                if (e.Cancelled == true)
                {
                    MessagingCenter.Send(this, Constants.kLectureExceptionWhileDownloadIdentifier, (long)lectureID);
                    await LectureGroup.DeleteMultipleDownloadedLectures(new List<int> { lectureID });
                    webClient = null;
                }
                else if (e.Error != null)
                {
                    // error
                    throw new Exception(e.Error.Message);
                }
                else
                {
                    // succes
                    await lectureObj.LoadLibraryProperties();
                    // Records the finished file under the same name used for the download path,
                    // marks it downloaded with the current time and saves it. A save that does not
                    // report exactly one row is treated as a failure.
                    lectureObj.ID = 0;
                    lectureObj.PlaylistID = null;
                    lectureObj.LocalAudioFilename = lectureID + Constants.kAudioFileFormat;
                    lectureObj.isDownloading = false;
                    lectureObj.isDownloaded = true;
                    lectureObj.DownloadedDate = DateTime.Now;

                    if (await App.Database.SaveLectureAsync(lectureObj) != 1)
                    {
                        throw new Exception("Error while saving audio in local storage");
                    }
                    else
                    {
                        await Utility.ShortAlert(AppResource.LibraryDownloadCompleteMessage);
                        MessagingCenter.Send(this, Constants.kLectureDownloadCompletedIdentifier, (long)lectureID);
                        Analytics.TrackEvent("Library_Lecture_Downloaded");
                    }
                }
            }
            catch (Exception ex)
            {
                // Failure cleanup: cards are told the download failed and the record is deleted
                // when the id is known. The exception's message is shown only if that delete
                // succeeded; otherwise a generic message is shown.
                ex.AnalyticsLogError("Error while downloading lectures.");
                MessagingCenter.Send(this, Constants.kLectureExceptionWhileDownloadIdentifier, (long)lectureID);

                bool successDelete = false;
                if (lectureID != 0)
                {
                    successDelete = await LectureGroup.DeleteMultipleDownloadedLectures(new List<int> { lectureID });
                }

                if (successDelete)
                {
                    await Utility.ShortAlert(ex.Message);
                }
                else
                {
                    await Utility.ShortAlert("Something went wrong");
                }
            }
            webClient = null;
        }
        /// <summary>
        /// Throttled: a notification thread starts only when none is running, so progress events
        /// during a send are dropped. Cards may therefore jump, for example from 10% straight to
        /// 40%. The id is parsed as Int32 and widened to long.
        /// </summary>
        async private void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {

                long lectureID = Int32.Parse(((WebClient)sender).QueryString["LectureId"]);

                if (this.BackgroundThread == null || (this.BackgroundThread.IsAlive == false))
                {
                    this.BackgroundThread = new Thread(new ParameterizedThreadStart(this.NotifyProgressDownload));
                    this.BackgroundThread.Start(new List<Object> { lectureID, e.ProgressPercentage });
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while updating downloading progress to the Lecture card UI.");
            }
        }

        /// <summary>
        /// Reloads Lectures for the current ViewModelType. A PageNo of -1 means page 1. The
        /// completionHandler is called only by the search path and by the outer catch, and never
        /// for the Downloaded and Playlist sources or when the method returns early.
        /// </summary>
        async public Task FetchLectures(int PageNo = -1, Action<XMError> completionHandler = null)
        {
            try
            {
                // Offline, only the Downloaded and Playlist views go on, since they can read local
                // data; every other view shows the no-internet alert and keeps its current list.
                if (!InternetConnectivity.Instance.IsConnected)
                {
                    if (ViewModelType != LibraryViewType.Downloaded && ViewModelType != LibraryViewType.Playlist)
                    {
                        await Utility.ShortAlert(AppResource.SystemNoInternetMessage);
                        return;
                    }
                }

                // A search already in flight makes this call a silent no-op, and the completion
                // handler is not called.
                if (isLoading)
                {
                    return;
                }
                this.IsEmpty = false;

                #region Downloaded
                if (ViewModelType == NorveLix.Views.MainContent.Library.LibraryViewType.Downloaded)
                {
                    var downloadedLectures = await App.Database.GetDownloadLecturesAsync();
                    if (downloadedLectures != null)
                    {
                        this.Lectures = downloadedLectures.ToObservableCollection();
                    }

                    if (this.Lectures == null || this.Lectures.Count == 0)
                    {
                        this.IsEmpty = true;
                    }
                }
                #endregion

                #region Playlist
                else if (ViewModelType == NorveLix.Views.MainContent.Library.LibraryViewType.Playlist)
                {
                    if (IsDownloadedPlaylistLectures)
                    {
                        var playlistLectures = await App.Database.GetLecturesforPlaylistAsync(PlaylistObj.playListID);
                        this.Lectures = playlistLectures.ToObservableCollection();

                        if (this.Lectures == null || this.Lectures.Count == 0)
                        {
                            this.IsEmpty = true;
                        }
                    }
                    else
                    {
                        await Utility.ShowLoadingPage();
                        // Each lecture fetched from the API is stamped with the playlist id as a
                        // string. kUpdateCoursesCount is sent so listeners can update the shown
                        // count.
                        this.Lectures = (await _mobileApi.GetLecturesByPlaylist(PlaylistObj.playListID));
                        for (int i = 0; i < lectures.Count; i++)
                        {
                            this.lectures[i].PlaylistID = $"{PlaylistObj.playListID}";
                        }
                        MessagingCenter.Send(this, Constants.kUpdateCoursesCount);
                        await Utility.HideLoadingPage();

                        if (this.Lectures == null || this.Lectures.Count == 0)
                        {
                            this.IsEmpty = true;
                        }
                    }
                }
                else
                {
                    #region Search Request
                    // Set before the request and cleared first thing in its callback, so a second
                    // FetchLectures while this one is pending returns early.
                    this.isLoading = true;
                    SearchReq.PageNumber = (PageNo == -1) ? 1 : PageNo;

                    // Looks for a SearchResultPage shown in the current Shell section. It changes
                    // the request and decides which "loaded" messages are sent afterwards.
                    var searchPage = (Shell.Current?.CurrentItem?.CurrentItem as IShellSectionController)?.PresentedPage as SearchResultPage;

                    // SearchType 1 sets NumberOfMonths to "34"; any other search page, or none,
                    // sends an empty string.
                    if (searchPage != null && searchPage.SearchType == 1)
                    {
                        SearchReq.NumberOfMonths = "34";
                    }
                    else
                    {
                        SearchReq.NumberOfMonths = "";
                    }
                    #endregion
                    #region Fetch Lectures
                    // Not awaited; the new list arrives only in this callback. Callers that need
                    // to know when Lectures has changed should pass a completionHandler instead of
                    // relying on the returned Task.
                    LectureGroup.GetLibraryLectures(SearchReq, ViewModelType, async (error, response) =>
                    {
                        this.isLoading = false;
                        if (error != null)
                        {
                            if (completionHandler != null)
                                completionHandler(new XMError { ErrorCode = ErrorCode.SomethingWentWrong, ErrorMsg = error.ErrorMsg });

                            // A login-required error goes to the unauthorized handler; every other
                            // error shows the generic alert. The handler has already received a
                            // SomethingWentWrong error either way.
                            if (error.ErrorCode == ErrorCode.LoginRequired)
                            {
                                Utility.HandleUnautorizedError();
                            }
                            else
                            {
                                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                            }
                        }
                        else
                        {
                            if (response != null && response.Count > 0)
                            {
                                // The filter keeps every item; it exists only for its side
                                // effects. While multi-select is on, each fetched lecture takes
                                // the isSelected value of the matching picked item, so selections
                                // survive reloads, and every item gets the current edit flag.
                                var sortedResponse = response.Where(p =>
                                {
                                    if (IsTableviewEdited)
                                    {
                                        var selectedItem = selectedLectureItems.Where(q => q.LectureId == p.LectureId).FirstOrDefault();
                                        if (selectedItem != null)
                                        {
                                            p.isSelected = selectedItem.isSelected;
                                        }
                                    }
                                    p.isTableviewEdited = IsTableviewEdited;
                                    return true;
                                }).ToObservableCollection();

                                // Page 1 replaces the list; a later page is appended by copying.
                                // For example, 20 loaded items plus a page of 20 give a new
                                // collection of 40.
                                if (this.SearchReq.PageNumber == 1)
                                {
                                    this.Lectures = sortedResponse;
                                }
                                else
                                {
                                    ObservableCollection<LibraryForSP> lectureList = sortedResponse;
                                    if (lectureList.Count > 0)
                                    {
                                        var a = this.Lectures.ToList();
                                        a.AddRange(lectureList);

                                        this.Lectures = new ObservableCollection<LibraryForSP>(a);
                                    }
                                }
                            }
                            else
                            {
                                // An empty page 1 clears the list and marks the view as empty; an
                                // empty later page leaves the loaded list as it is.
                                if (SearchReq.PageNumber == 1)
                                {
                                    this.Lectures = new ObservableCollection<LibraryForSP>();
                                    this.IsEmpty = true;
                                }
                            }
                            if (completionHandler != null)
                                completionHandler(null);
                        }

                        // Besides updating Lectures, the search path tells interested screens
                        // which kind of list just loaded. These messages are sent after both
                        // success and error.
                        if (this.ViewModelType == LibraryViewType.ReadyForTesting)
                        {
                            // Update Slots In Search Screen
                            MessagingCenter.Send(this, "ReadyForTesting Lectures Loaded");
                        }
                        if (this.ViewModelType == LibraryViewType.MostPopular)
                        {
                            // Update Slots In Search Screen
                            MessagingCenter.Send(this, "MostPopular Lectures Loaded");
                        }
                        if (searchPage != null)
                        {
                            if (searchPage.SearchType == 1 || searchPage.SearchType == 3)
                            {
                                // Update Topics/Recommended Lectures In Search Screen (Catalog)
                                MessagingCenter.Send(this, "Topics/Recommended Lectures Loaded");
                            }
                        }
                    });
                    #endregion
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception from the local or playlist paths hides the loader, alerts,
                // refreshes the course count and reports a SomethingWentWrong error with the
                // exception's message.
                ex.AnalyticsLogError("Error while loading the lectures.");
                await Utility.HideLoadingPage();
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                MessagingCenter.Send(this, Constants.kUpdateCoursesCount);
                if (completionHandler != null)
                {
                    completionHandler(new XMError { ErrorCode = ErrorCode.SomethingWentWrong, ErrorMsg = ex.Message });
                }
            }
        }

        /// <summary>
        /// One-shot: it unsubscribes after the first navigation, whether or not that navigation
        /// reached the FilterPage. Only when it does is ClosedHandler hooked to that page's view
        /// model.
        /// </summary>
        private void NavigatedHandler(object sender, ShellNavigatedEventArgs e)
        {
            FilterPage Page;
            Page = Shell.Current.CurrentPage as FilterPage;

            if (Page != null)
            {
                FIlterViewModel = Page.ViewModel;
                Page.ViewModel.Closed += ClosedHandler;
            }

            Shell.Current.Navigated -= NavigatedHandler;
        }

        #region LibraryAPI

        /// <summary>
        /// Calls PlayListCB with true when playlists came back and false when the result was null.
        /// On an exception the callback is not called at all; the failure is logged and alerted
        /// instead.
        /// </summary>
        public async Task GetPlayListData(PlayListCallBack PlayListCB)
        {
            try
            {
                await Utility.ShowLoadingPage();
                playlistGroup = await _mobileApi.GetsPlaylistsByType(PlaylistGroupType.MyPlayList,AppManager.Instance.AppName);
                await Utility.HideLoadingPage();
                if (playlistGroup != null)
                {
                    PlayListCB(this, true);
                }
                else
                {
                    PlayListCB(this, false);
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while loading the Playlistgroup data.");
                await Utility.HideLoadingPage();
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
            }
        }
        /// <summary>
        /// Only HTTP 200 (OK) is treated as success. The loader is hidden on the response paths but
        /// not in the catch, and callers such as SavePlayList hide it themselves in every branch.
        /// </summary>
        public async Task<PlaylistResult> SavePlayListData(AddLecturesRequest playlistReq)
        {
            PlaylistResult response = null;
            try
            {
                var result = await _mobileApi.AddLecturesToPlaylist(playlistReq);

                // Only HTTP 200 counts as success. Any other status returns the error body, or
                // the generic error message if that body is empty.
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    string successMessage = "Lecture(s) has been successfully added to playlist.";

                    if (!string.IsNullOrEmpty(successMessage))
                    {
                        response = new PlaylistResult
                        {
                            Message = successMessage,
                            Success = true
                        };
                    }
                }
                else
                {
                    // The failure body is read as a string through Refit's ApiException and
                    // becomes the result message when it is not empty.
                    string strErr = await ((ApiException)result.Error).GetContentAsAsync<string>();

                    response = new PlaylistResult
                    {
                        Message = string.IsNullOrEmpty(strErr) ? AppResource.SystemSomethingWrongMessage : strErr,
                        Success = false
                    };
                }

                await Utility.HideLoadingPage();
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while saving the playlist by adding lectures to it.");
                response = new PlaylistResult
                {
                    Message = ex.Message,
                    Success = false
                };
            }
            return response;
        }

        #endregion

        #region FilterEvent(IOS FIX)

        /// <summary>
        /// Unhooks itself first so each opening of the filter page applies its result once. Catalog
        /// and MyLibrary rerun the keyword search on the shown SearchResultPage; other views clear
        /// isLoading and reload on the main thread. The confirmation alert appears in every case.
        /// </summary>
        private void ClosedHandler(object sender, ModalClosedEventArgs e)
        {
            FIlterViewModel.Closed -= ClosedHandler;

            SearchReq.Filters = e.Result;

            if (ViewModelType == NorveLix.Views.MainContent.Library.LibraryViewType.Catalog || ViewModelType == NorveLix.Views.MainContent.Library.LibraryViewType.MyLibrary)
            {
                var page = (Shell.Current?.CurrentItem?.CurrentItem as IShellSectionController)?.PresentedPage;
                (page as SearchResultPage).AddKeywordFIlterAndSearch(false, true);
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    this.isLoading = false;
                    await this.FetchLectures();
                });
            }

            DependencyService.Get<NorveLix.Interfaces.IMessage>().ShortAlert("Filters Successfully Applied");
        }

        #endregion

        #region SavePlayList

        /// <summary>
        /// Two modes follow IsAddToExistingPlaylist: add to SelectedPlayList, or create a new
        /// playlist named PlayListName holding the picked lectures. Success in either mode also
        /// adds the lectures to the library, closes the popup and multi-select, and asks for a
        /// playlist refresh.
        /// </summary>
        async private Task SavePlayList(bool? isCatalog)
        {
            bool isFromCatalog = isCatalog ?? false;
            PlaylistResult result;

            if (IsAddToExistingPlaylist)
            {
                if (SelectedPlayList != null)
                {
                    await Utility.ShowLoadingPage();

                    AddLecturesRequest playlistReq = new AddLecturesRequest(SelectedPlayList.playListID, SelectedLectureItems.Select(x => x.LectureId).ToList());

                    result = await SavePlayListData(playlistReq);

                    if (result.Success)
                    {
                        await Utility.HideLoadingPage();
                        // Runs only after the playlist add succeeded. A failure here only shows
                        // its own alert, and the success steps that follow still run.
                        await this.SaveToLibrary(isFromCatalog);
                        await Utility.ShortAlert(result.Message);
                        if (ViewModelType == LibraryViewType.ReadyForTesting || ViewModelType == LibraryViewType.MostPopular || ViewModelType == LibraryViewType.MostPopularCatalog)
                        {
                            Analytics.TrackEvent("Search_Discover_Library_AddtoPlaylist_Existing");
                        }
                        else
                        {
                            Analytics.TrackEvent("Library_AddtoPlaylist_Existing");
                        }
                        // Closing through the setter shows the search bar again and dismisses
                        // dropdowns.
                        ShowAddToPlayListPopUp = false;
                        IsAddToExistingPlaylist = true;

                        this.ShowMultiSelectListView(false, "");
                        if (isFromCatalog)
                        {
                            MessagingCenter.Send(this, Constants.kAddToPlaylistIdentifier);
                        }
                        MessagingCenter.Send(this, Constants.kRefreshPlaylist);
                    }
                    else
                    {
                        await Utility.HideLoadingPage();
                        await Utility.ShortAlert(result.Message);
                    }
                }
                else
                {
                    await Utility.ShortAlert("Please select playlist.");
                }
            }
            else if (!String.IsNullOrEmpty(PlayListName))
            {
                await Utility.ShowLoadingPage();

                // Creates the playlist and adds the picked lectures in one request. Unlike the
                // existing-playlist path, this call has no try/catch, so an exception leaves the
                // loader showing.
                CreatePlaylistRequest playlistReq = new CreatePlaylistRequest(PlayListName, SelectedLectureItems.Select(x => x.LectureId).ToList(), false);
                result = await _mobileApi.CreatePlaylist(playlistReq);

                if (result.Success)
                {
                    await this.SaveToLibrary(isFromCatalog);
                    await Utility.HideLoadingPage();
                    await Utility.ShortAlert(AppResource.LectureAddedToPlaylistsMessage);
                    if (ViewModelType == LibraryViewType.ReadyForTesting || ViewModelType == LibraryViewType.MostPopular || ViewModelType == LibraryViewType.MostPopularCatalog)
                    {
                        Analytics.TrackEvent("Search_Discover_Library_AddtoPlaylist_CreateNew");
                    }
                    else
                    {
                        Analytics.TrackEvent("Library_AddtoPlaylist_CreateNew");
                    }
                    ShowAddToPlayListPopUp = false;
                    IsAddToExistingPlaylist = true;
                    this.ShowMultiSelectListView(false, "");
                    if (isFromCatalog)
                    {
                        MessagingCenter.Send(this, Constants.kAddToPlaylistIdentifier);
                    }
                    MessagingCenter.Send(this, Constants.kRefreshPlaylist);
                }
                else
                {
                    await Utility.HideLoadingPage();
                    await Utility.ShortAlert(result.Message);
                }
            }
            else
            {
                await Utility.ShortAlert("Please enter playlist name.");
            }
        }

        /// <summary>
        /// Adds the picked lecture ids to the user's library and passes on whether they came from
        /// the catalog. A false result only shows an alert and is not returned to the caller.
        /// </summary>
        async private Task SaveToLibrary(bool isFromCatalog = false)
        {
            if (!await LectureGroup.AddLecturesToLibrary(new AddUpdateLecturesRequest { Lectures = SelectedLectureItems.Select(x => x.LectureId).ToList(), IsFromCatalog = isFromCatalog }))
            {
                await Utility.ShortAlert("Failed to add lectureIds to library.");
            }
        }

        /// <summary>
        /// Sends the app package name and the stored device token. Both preference flags are set to
        /// "1" only on a success status; failures are logged and leave them as they were.
        /// </summary>
        async public Task UpdateCustomerID()
        {
            try
            {
                var deviceId = Preferences.Get(Constants.DeviceToken, "");
                var updateCustomerIdRequest = new UpdateCustomerIDRequest(AppInfo.PackageName, deviceId, false);
                var response = await _mobileApi.UpdateCustomerId(updateCustomerIdRequest, AppManager.Instance.AppName);

                if (response.IsSuccessStatusCode)
                {
                    Preferences.Set("isCustomerIdUpdated", "1");
                    Preferences.Set("isDeviceTokenRegistered", "1");
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while updating customer ID");
            }
        }

        /// <summary>
        /// Returns true only when the navigation stack ends with PlaylistLecturesPage, preceded by
        /// SubGroupPlaylistsPage, and the selected tab of the parent PlayListsPage holds
        /// ByBelneLio. Any exception is logged and returns false.
        /// </summary>
        private bool IsByBelneLio()
        {
            bool isByBelneLio = false;
            try
            {
                Page currentPage = Application.Current.MainPage;

                if (currentPage.Navigation != null)
                {
                    IReadOnlyList<Page> navStack = currentPage.Navigation.NavigationStack;
                    if (navStack != null)
                    {
                        Page currentPage2 = navStack.Last();
                        if (currentPage2 != null && currentPage2.GetType().Equals(typeof(PlaylistLecturesPage)))
                        {
                            // Reads the page just below the top. A stack with a single page throws
                            // here, and the catch turns that into false.
                            Page playlistPage = navStack[navStack.Count - 2];
                            if (playlistPage != null && playlistPage.GetType().Equals(typeof(SubGroupPlaylistsPage)))
                            {
                                PlayListsPage PlaylistPage = (playlistPage as SubGroupPlaylistsPage).ParentPage;
                                if (PlaylistPage != null && PlaylistPage.GetType().Equals(typeof(PlayListsPage)))
                                {
                                    Syncfusion.XForms.TabView.SfTabView sTab = PlaylistPage.playlistsTabView;
                                    if (sTab != null)
                                    {
                                        // Checks only the first selected tab of the parent page's
                                        // tab view, by the exact type of its content.
                                        SfTabItem currentTab = sTab.Items.Where(d => d.IsSelected == true).FirstOrDefault();
                                        if (currentTab != null && currentTab.Content.GetType().Equals(typeof(ByBelneLio)))
                                        {
                                            isByBelneLio = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error in proper navigation stack ByBelneLio.");
            }
            return isByBelneLio;
        }
        #endregion
        #endregion

        /// <summary>
        /// Called by GetPlayListData with this view model and whether the playlist group loaded.
        /// </summary>
        public delegate void PlayListCallBack(object sender, bool success);
        /// <summary>
        /// Invoked with no arguments after a multi-select cancel or after a direct add-to-playlist,
        /// when a target playlist id was set.
        /// </summary>
        public delegate void SearchNavigationCallBack();
    }
}
