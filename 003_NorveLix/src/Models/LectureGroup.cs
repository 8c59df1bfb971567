/*
 * Static helpers that work with lectures in the local database and through the mobile API. Two
 * methods clean up downloaded lectures: one removes rows still marked as downloading, and the
 * other removes chosen rows together with their audio files. GetLibraryLectures copies and
 * rewrites a SearchRequest for the chosen library view, sends it to the endpoint for that view,
 * and reports either the list or an XMError through a callback. All API calls share the static
 * _mobileApi, which is resolved from App.ServiceProvider when the class is first used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using ApiSDK;
using NorveLix.Utils;
using Newtonsoft.Json;
using Refit;
using Syncfusion.DataSource.Extensions;
using Xamarin.Essentials;
using NorveLix.Services;
using NorveLix.Services.API_Services;
using System.Collections.ObjectModel;
using Microsoft.Extensions.DependencyInjection;
using ApiSDK.MyLibrary;
using NorveLix.Views.MainContent.Library;
using ApiSDK.Search;

namespace NorveLix.Models
{
    public class LectureGroup
    {
        /// <summary>
        /// Resolved once by the static initializer, so App.ServiceProvider must be ready before
        /// LectureGroup is first touched.
        /// </summary>
        static IMobileApi _mobileApi = App.ServiceProvider.GetService<IMobileApi>();

        public LectureGroup(IMobileApi mobileApi)
        {
        }
        /// <summary>
        /// Deletes every local row whose isDownloading flag is still set. A -1 from
        /// DeleteLectureAsync makes the result false, but the loop keeps going, so one failed row
        /// does not stop the others.
        /// </summary>
        public static async Task<bool> DeleteUnDownloadedLecturesAsync()
        {                        
            var rows2 = await App.Database.GetLecturesAsync();
            Boolean isNoIssues = true;
            foreach (ApiSDK.MyLibrary.LibraryForSP item in rows2)
            {
                if (item.isDownloading == true) {
                    if (await App.Database.DeleteLectureAsync(item.LectureId) == -1){
                        isNoIssues = false;
                    }
                }
            }
            return isNoIssues;
        }

        /// <summary>
        /// Only ids found by GetLectureAsyncByIds are processed, and unknown ids are ignored. Each
        /// lecture is handled in its own try, so a failure is logged, makes the result false, and
        /// the loop moves on to the next lecture.
        /// </summary>
        public static async Task<bool> DeleteMultipleDownloadedLectures(List<int> ids)
        {
            List<ApiSDK.MyLibrary.LibraryForSP> lectures = await App.Database.GetLectureAsyncByIds(ids);
            Boolean isNoIssues = true;
            foreach (ApiSDK.MyLibrary.LibraryForSP lecture in lectures)
            {
                try
                {
                    if (lecture.LocalAudioFilename != null)
                    {
                        // The audio file is removed before the row. If File.Delete throws, the row
                        // is kept and the error is logged. A null LocalAudioFilename, or a file
                        // that is already gone, skips this step.
                        string localPath = Path.Combine(Constants.kLocalAudioPath, lecture.LocalAudioFilename);
                        if (File.Exists(localPath))
                        {
                            File.Delete(localPath);
                        }
                    }
                    if (await App.Database.DeleteLectureAsync(lecture.LectureId) == -1)
                    {
                        // Turns a -1 from the database into an exception, so the catch below
                        // handles it the same way as a file error.
                        throw new Exception("Error while deleting rows in database");
                    }
                }
                catch (Exception ex)
                {
                    isNoIssues = false;
                    ex.AnalyticsLogError("Error while deleting multiple downloaded lectures.");
                }
            }
            return isNoIssues;
        }

        /// <summary>
        /// This is async void, so callers cannot await it and learn the outcome only through
        /// completionHandler. The handler gets (null, list) on success and (error, null) after any
        /// exception thrown inside the try.
        /// </summary>
        public static async void GetLibraryLectures(SearchRequest request, LibraryViewType type, Action<XMError, ObservableCollection<LibraryForSP>> completionHandler)
        {
            try
            {
                // Being offline throws here, before any request is made, and ends in the catch as
                // SomethingWentWrong carrying this message.
                if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                    throw new Exception("Please check your internet connection");

                // The JSON round-trip makes a deep copy, so the sort, filter and date changes
                // below never alter the caller's request or its filter objects.
                var TempRequest = JsonConvert.DeserializeObject<SearchRequest>(JsonConvert.SerializeObject(request));

                // Each library tab asks for its own list: Last Played by last access, Added by date
                // added, All and Archived newest first (the default sort label), unless the member
                // picked a sort. Archived asks for the archived lectures (ShowArchive "true" below).
                if (TempRequest.SortField == SearchFields.Keyword && (type == LibraryViewType.All || type == LibraryViewType.LastPlayed || type == LibraryViewType.Added || type == LibraryViewType.Archived))
                {
                    TempRequest.SortField = type == LibraryViewType.LastPlayed ? SearchFields.LastLectureAccess : type == LibraryViewType.Added ? SearchFields.CreatedDate : SearchFields.OriginalPublicationDate;
                    TempRequest.SortDirection = SortDirectionEnum.Descending;
                }
                string showArchive = type == LibraryViewType.Archived ? "true" : "false";
                if (TempRequest.Filters != null)
                {

                    // A SearchAll filter with an empty value is dropped, while one holding text
                    // stays. Only the first SearchAll filter is checked.
                    var del = TempRequest.Filters.FirstOrDefault(tf => tf.FilterType == SearchFields.SearchAll);
                    if (del != null && string.IsNullOrEmpty(del.Value))
                    {
                        TempRequest.Filters.Remove(del);
                    }
                    // An archive filter is added only when the caller supplied none. Catalog
                    // expects "0", Archived "true" and the other views "false".
                    var archiveFilters = TempRequest.Filters.Where(q => q.FilterType == SearchFields.ShowArchive);
                    if (archiveFilters == null || archiveFilters.Count() == 0)
                    {
                        SearchFilter archiveFilter;
                        if (type == LibraryViewType.Catalog)
                            archiveFilter = new SearchFilter { FilterType = SearchFields.ShowArchive, Value = "0" };
                        else
                            archiveFilter = new SearchFilter { FilterType = SearchFields.ShowArchive, Value = showArchive };
                        TempRequest.Filters.Add(archiveFilter);
                    }

                    // Only the first PublicationDate filter is read. days365, days60 and days30
                    // set a window from that many days ago up to now; for example, days30 gives a
                    // start 30 days before the request and an end of now. Any other value clears
                    // both dates. Catalog is the only view that keeps this filter in the request
                    // it sends (see the rebuild below), so only for Catalog is the filter's Value
                    // rewritten to the start date as text.
                    var publicationDate = TempRequest.Filters.Where(q => q.FilterType == SearchFields.PublicationDate).FirstOrDefault();
                    if (publicationDate != null)
                    {
                        TempRequest.PublicationEndDate = DateTime.Now;
                        if (publicationDate.Value == PubDateType.days365.ToString())
                        {
                            TempRequest.PublicationStartDate = DateTime.Now.AddDays(-365);
                            if (type == LibraryViewType.Catalog)
                                publicationDate.Value = DateTime.Now.AddDays(-365).ToString();
                        }
                        else if (publicationDate.Value == PubDateType.days60.ToString())
                        {
                            TempRequest.PublicationStartDate = DateTime.Now.AddDays(-60);
                            if (type == LibraryViewType.Catalog)
                                publicationDate.Value = DateTime.Now.AddDays(-60).ToString();
                        }
                        else if (publicationDate.Value == PubDateType.days30.ToString())
                        {
                            TempRequest.PublicationStartDate = DateTime.Now.AddDays(-30);
                            if (type == LibraryViewType.Catalog)
                                publicationDate.Value = DateTime.Now.AddDays(-30).ToString();
                        }
                        else
                        {
                            TempRequest.PublicationEndDate = null;
                            TempRequest.PublicationStartDate = null;
                        }
                    }

                    // Rebuilds Filters as a new collection. OptionValue filters are always
                    // dropped, and PublicationDate filters are kept only for Catalog. The other
                    // views send the date window through PublicationStartDate and
                    // PublicationEndDate instead.
                    TempRequest.Filters = new ObservableCollection<SearchFilter>(TempRequest.Filters.Where(q =>
                    {
                        bool flag = true;
                        if (q.FilterType == SearchFields.OptionValue)
                        {
                            flag = false;
                        }
                        if (q.FilterType == SearchFields.PublicationDate)
                        {
                            if (type == LibraryViewType.Catalog)
                            {
                                flag = true;
                            }
                            else
                            {
                                flag = false;
                            }
                        }
                        return flag;
                    }));
                }
                else
                {
                    // When the caller supplied no filters, the request carries only the archive
                    // filter: "0" for Catalog, otherwise showArchive. No publication window is set
                    // in this case.
                    SearchFilter archiveFilter;
                    if (type == LibraryViewType.Catalog)
                        archiveFilter = new SearchFilter { FilterType = SearchFields.ShowArchive, Value = "0" };
                    else
                        archiveFilter = new SearchFilter { FilterType = SearchFields.ShowArchive, Value = showArchive };
                    TempRequest.Filters = new ObservableCollection<SearchFilter>();
                    TempRequest.Filters.Add(archiveFilter);
                }
                // Writes the final request as JSON to the console.
                Console.WriteLine(JsonConvert.SerializeObject(TempRequest));
                List<LibraryForSP> result = null;
                // The loading page is hidden again after the call and also in the catch, so a
                // failed request does not leave it on screen.
                await Utility.ShowLoadingPage();

                // Picks the endpoint by view. ReadyForTesting sends only paging and sort, so its
                // filters are not sent. MostPopular and MostPopularCatalog send the profile
                // specialty with paging only. Every other view, such as All, LastPlayed, Added or
                // Archived, goes to GetLibraryLecturesPost with the full request.
                if (type == LibraryViewType.Catalog) //Catalog
                {
                    result = await _mobileApi.SearchPost(TempRequest, AppManager.Instance.AppName);
                }
                else if (type == LibraryViewType.ReadyForTesting) //ReadyForTesting
                {
                    result = await _mobileApi.SearchReadyForTest(new ReadyForTestingRequest
                    {
                        PageNumber = TempRequest.PageNumber,
                        PageSize = TempRequest.PageSize,
                        SortDirection = TempRequest.SortDirection,
                        SortField = TempRequest.SortField
                    }, AppManager.Instance.AppName);
                }
                else if (type == LibraryViewType.MostPopular) //MyLectures
                {
                    var specialty = await ProfileManager.Instance.GetUserProfileSpecialty();
                    result = await _mobileApi.SearchMostPopularLibrary(specialty, TempRequest.PageNumber, TempRequest.PageSize, AppManager.Instance.AppName);
                }
                else if (type == LibraryViewType.MostPopularCatalog) //Catalog
                {
                    var specialty = await ProfileManager.Instance.GetUserProfileSpecialty();
                    var catalogMostPopularResults = await _mobileApi.SearchMostPopularCatalog(specialty, TempRequest.PageNumber, TempRequest.PageSize, AppManager.Instance.AppName);
                    // The Where predicate stamps TotalResults onto each lecture's TotalCount and
                    // keeps every item, and ToList forces it to run. When TotalResults is 0,
                    // result stays null and an empty list is reported.
                    if (catalogMostPopularResults.TotalResults > 0)
                        result = catalogMostPopularResults.MostPopularLectures.Where(p => { p.TotalCount = catalogMostPopularResults.TotalResults; return true; }).ToList();
                }
                else //MyLectures
                {
                    result = await _mobileApi.GetLibraryLecturesPost(TempRequest, AppManager.Instance.AppName);
                }

                await Utility.HideLoadingPage();

                // Success always hands over a collection: a null or empty result becomes a new
                // empty ObservableCollection.
                ObservableCollection<LibraryForSP> lectures = null;
                if (result != null)
                    lectures = result.ToObservableCollection();

                if (lectures != null && lectures.Count > 0)
                {
                    completionHandler(null, lectures);
                }
                else
                {
                    completionHandler(null, new ObservableCollection<LibraryForSP>());
                }
            }
            catch (Exception ex)
            {
                await Utility.HideLoadingPage();
                // Maps errors as follows. An ApiException with status 401 becomes LoginRequired
                // and is not logged. Other ApiExceptions are logged and stay SomethingWentWrong.
                // Any other exception, such as the offline check, is SomethingWentWrong without
                // logging. ErrorMsg always carries the exception's message.
                var apiException = ex as ApiException;
                var myError = ErrorCode.SomethingWentWrong;
                if (apiException != null)
                {
                    if (apiException.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        myError = ErrorCode.LoginRequired;
                    }
                    else
                    {
                        UtilityExtension.AnalyticsLogError(ex, "LectureGroup fetching lecture");
                    }
                }

                completionHandler(new XMError
                {
                    ErrorCode = myError,
                    ErrorMsg = ex.Message
                }, null);
            }
        }
        /// <summary>
        /// Returns true only for a non-null response with status 200; any other status, even
        /// another 2xx, gives false. Exceptions from the call are not caught and reach the caller.
        /// </summary>
        public static async Task<bool> AddLecturesToLibrary(AddUpdateLecturesRequest addRequest)
        {
            var isSaved = false;
            var lectureResult = await _mobileApi.AddLecturesToLibrary(addRequest, AppManager.Instance.AppName);
            if (lectureResult != null && lectureResult.StatusCode == HttpStatusCode.OK)
            {
                isSaved = true;
            }                        
            return isSaved;
        }
    }
}
