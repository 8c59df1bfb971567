/*
 * Loads topics page by page from _mobileApi, optionally filtered by search text, marks the ones
 * already chosen, and returns the choice to the previous Shell page. ApplyQueryAttributes takes in
 * the incoming selection and filter type. The constructor queues an unfiltered first fetch, and
 * SearchBarCommand fetches page 1 again with the typed text. FetchTopics replaces DetailModel for
 * page 1 and appends for later pages, then reports through a callback that hides the loading page.
 * PageNumber works out the next page to request from the loaded count and the server's total.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;
using ApiSDK;
using ApiSDK.MyLibrary;
using ApiSDK.Utils;
using NorveLix.Models;
using NorveLix.Services;
using NorveLix.Utils;
using NorveLix.Services.API_Services;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace NorveLix.ViewModels.Library.FilterandSort
{
    public class TopicFilterPageDetailViewModel : BaseViewModel, IQueryAttributable
    {

        #region Fields
        /// <summary>
        /// Set true just before the API request and false right after it returns.
        /// </summary>
        public bool isLoading;
        /// <summary>
        /// Used both as the request size and as the divisor in PageNumber, so the page arithmetic
        /// holds only while the two agree.
        /// </summary>
        private int PageSize = ApiConstants.kLibraryPageSize;

        #endregion

        #region Properties

        public ICommand SearchBarCommand { get; protected set; }

        public ICommand GoBackCommand { get; protected set; }

        public string SearchText { get; set; }

        public FilterTypes FilterTypes { get; set; }

        public ObservableCollection<SearchFilter> SelectedItems { get; set; }

        ObservableCollection<TopicsDetail> detailModel;
        public ObservableCollection<TopicsDetail> DetailModel
        {
            get => detailModel;
            set
            {
                detailModel = value;
                OnPropertyChanged(nameof(DetailModel));
            }
        }

        /// <summary>
        /// Reads TotalCount from the first loaded item. For a page size of 20 and a TotalCount of
        /// 45, with 40 items loaded, totalPages is 3 and fullPages is 2, so it returns 3. With 40
        /// of 40 loaded, both values are 2, so it returns 2, the last page. An empty or null list,
        /// or a total of zero, gives 1.
        /// </summary>
        public int PageNumber
        {

            get
            {

                if (DetailModel == null || DetailModel.Count == 0 || DetailModel.FirstOrDefault().TotalCount == 0)
                    return 1;

                double totalPages = Math.Ceiling((double)DetailModel.FirstOrDefault().TotalCount / PageSize);
                double fullPages = Math.Floor((double)DetailModel.Count / PageSize);


                if (fullPages < totalPages)
                    return (int)fullPages + 1;

                return (int)fullPages;


            }
        }


        #endregion


        #region Constructor

        public TopicFilterPageDetailViewModel()
        {

            // SearchText is stored, but FetchTopics receives the parameter directly. PageNo keeps
            // its default, so every search restarts at page 1 and replaces the list.
            SearchBarCommand = new Command(async (parameter) =>
            {
                SearchText = parameter as string;
                SearchTextChanged(parameter as string);
            });

            // SearchFields is set to Topic so the receiving page can tell this selection from the
            // status filter's.
            GoBackCommand = new Command(async (parameter) =>
            {

                var filterTypes = new FilterTypes
                {
                    LibraryModelType = FilterTypes.LibraryModelType,
                    TransitionModelType = TransitionModelType.FilterDetail,
                    SearchFields = SearchFields.Topic,
                };
                await Shell.Current.GoToAsync("..?DetailItemModel=" + Uri.EscapeDataString(JsonConvert.SerializeObject(SelectedItems)) + "&FilterTypes=" + Uri.EscapeDataString(JsonConvert.SerializeObject(filterTypes)), true);
            });

            System.Threading.Tasks.Task.Run(async () =>
            {

                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    await Initialize();
                }).ConfigureAwait(false);
            });

        }




        #endregion

        #region "Methods"

        /// <summary>
        /// Because this is async void, callers cannot await it. The loading page shown here is
        /// hidden only inside the callback that FetchTopics invokes.
        /// </summary>
        public async void SearchTextChanged(string text)
        {
            await Utility.ShowLoadingPage();
            FetchTopics(text, async (error) =>
            {
                if (error != null)
                {
                    await Utility.ShortAlert(Resources.AppResource.SystemSomethingWrongMessage);
                }

                await Utility.HideLoadingPage();
            });
        }
        /// <summary>
        /// Fetches with no search text and page 1. Like SearchTextChanged, it returns before the
        /// fetch finishes, because FetchTopics is async void and is not awaited.
        /// </summary>
        public async Task Initialize()
        {
            await Utility.ShowLoadingPage();
            FetchTopics(null, async (error) =>
             {
                 if (error != null)
                 {
                     await Utility.ShortAlert(Resources.AppResource.SystemSomethingWrongMessage);
                 }

                 await Utility.HideLoadingPage();
             });
        }


        public void OnAppearing()
        {
        }

        public void OnDisappearing()
        {
        }


        /// <summary>
        /// PageNo -1 means page 1. Errors come back through Action with an XMError; on success
        /// Action gets null, so the caller must always hide its loading page there.
        /// </summary>
        public async void FetchTopics(string text, System.Action<XMError> Action, int PageNo = -1)
        {
            try
            {
                // This local shadows the PageNumber property; both -1 and 1 request the first
                // page.
                var PageNumber = PageNo == -1 ? 1 : PageNo;

                isLoading = true;

                ObservableCollection<TopicsDetail> model = null;
                // An empty string counts as no search, so clearing the search bar loads the
                // unfiltered list.
                if (text == null || text.Count() == 0)
                {

                    model = await _mobileApi.GetAllTopics(PageNumber, PageSize);


                }
                else
                {

                    model = await _mobileApi.GetAllTopics(text, PageNumber, PageSize);

                }

                isLoading = false;

                if (model != null && model.Count > 0)
                {
                    // Page 1 replaces the whole list, so a new search drops earlier results. Later
                    // pages are appended in the order the server returns them.
                    if (PageNumber == 1)
                    {
                        DetailModel = model;
                    }
                    else
                    {
                        var list = model;

                        if (list.Count > 0)
                        {
                            foreach (var m in list)
                            {
                                DetailModel.Add(m);
                            }
                        }
                    }

                    // Where always returns true, so no topic is removed. It only sets IsSelected
                    // where TopicId, as a string, equals a selected ItemId. The new collection
                    // triggers the DetailModel change notification.
                    DetailModel = new ObservableCollection<TopicsDetail>(DetailModel.Where(e =>
                    {
                        if (SelectedItems != null)
                        {
                            foreach (var f in SelectedItems)
                            {
                                if (f.ItemId == e.TopicId.ToString())
                                {
                                    e.IsSelected = true;
                                }
                            }
                        }

                        return true;
                    }));
                    Action(null);
                }
                else if (model != null)
                {
                    // An empty first page clears the list; an empty later page ends paging.
                    if (PageNumber == 1)
                    {
                        DetailModel = new ObservableCollection<TopicsDetail>();
                    }
                    Action(null);
                }
                else
                {
                    // A missing result goes to the error callback and shows the alert.
                    throw new Exception("No Lectures found");
                }
            }

            catch (Exception ex)
            {
                // Every exception, including the API's own and the one thrown for a null result,
                // reaches the caller as an XMError with ErrorCode ApiErrors and the exception's
                // message.
                Action(new XMError()
                {
                    ErrorCode = Services.API_Services.ErrorCode.ApiErrors,
                    ErrorMsg = ex.Message,

                });
                ex.AnalyticsLogError("Error while fetching Topics.");
            }
        }



        public void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            try
            {
                // Same contract as the status page. A missing DetailItemModel key skips both
                // assignments. A missing FilterTypes key keeps the newly read selection but leaves
                // FilterTypes unchanged. The KeyNotFoundException is only logged.
                SelectedItems = JsonConvert.DeserializeObject<ObservableCollection<SearchFilter>>(HttpUtility.UrlDecode(query["DetailItemModel"]));
                FilterTypes = JsonConvert.DeserializeObject<FilterTypes>(HttpUtility.UrlDecode(query["FilterTypes"]));
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while applying Filter Attributes Topics.");
            }
        }



        #endregion

    }
}
