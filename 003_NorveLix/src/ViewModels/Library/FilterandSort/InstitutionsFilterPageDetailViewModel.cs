/*
 * Drives a page where the user picks institutions as a library filter. The constructor queues
 * Initialize on the main thread, which calls FetchInstitutions with no text; the search command
 * calls the same method with the typed text. Each fetch replaces or extends DetailModel and sets
 * IsSelected on institutions whose ID matches an ItemId in SelectedItems, which
 * ApplyQueryAttributes fills from the Shell query. Marking uses whatever SelectedItems holds when
 * a fetch returns. The back command sends the selection to the previous page as URI-escaped JSON,
 * tagged with the Institution search field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ApiSDK;
using ApiSDK.MyLibrary;
using NorveLix.Models;
using NorveLix.Services.API_Services;
using NorveLix.Utils;
using NorveLix.Views;
using NorveLix.Resources;
using Newtonsoft.Json;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Web;
using ApiSDK.Utils;

namespace NorveLix.ViewModels.Library.FilterandSort
{
    /// <summary>
    /// Institutions Filter Page Detail view model.
    /// </summary>
    public class InstitutionsFilterPageDetailViewModel : BaseViewModel, IQueryAttributable
    {
        /// <summary>
        /// Page Size.
        /// </summary>
        private int PageSize = ApiConstants.kLibraryPageSize;

        /// <summary>
        /// The is loading.
        /// </summary>
        public bool isLoading;

        /// <summary>
        /// The detail model.
        /// </summary>
        private ObservableCollection<Institution> detailModel;

        /// <summary>
        /// The search bar command.
        /// </summary>
        public ICommand SearchBarCommand { get; protected set; }

        /// <summary>
        /// The go back command.
        /// </summary>
        public ICommand GoBackCommand { get; protected set; }

        /// <summary>
        /// The search text.
        /// </summary>
        public string SearchText { get; set; }

        /// <summary>
        /// The filter types.
        /// </summary>
        public FilterTypes FilterTypes { get; set; }

        /// <summary>
        /// The selected items.
        /// </summary>
        public ObservableCollection<SearchFilter> SelectedItems { get; set; }

        /// <summary>
        /// The detail model.
        /// </summary>
        public ObservableCollection<Institution> DetailModel
        {
            get
            {
                return detailModel;
            }

            set
            {
                detailModel = value;
                // The property name is a literal string, so renaming DetailModel without changing
                // it would stop bound views from refreshing.
                OnPropertyChanged("DetailModel");
            }
        }

        /// <summary>
        /// The page number.
        /// </summary>
        public int PageNumber
        {
            get
            {
                // The total is read from the first institution only; with no items or a zero total
                // there is nothing to page through, so page 1 is reported.
                if (DetailModel == null || DetailModel.Count == 0 || DetailModel.FirstOrDefault().TotalCount == 0)
                {
                    return 1;
                }
                else
                {
                    int totalCount = DetailModel.FirstOrDefault().TotalCount / PageSize;
                    int lectureListCount = DetailModel.Count / PageSize;
                    // With a page size of 20 and a TotalCount of 45, floorValue is ceiling(45/20)
                    // = 3; holding 20 items gives moddedValue 1 and returns 2, holding 45 gives 2
                    // and returns 3, and holding 60 gives 3, which is not below 3, so 3 is
                    // returned.
                    double floorValue = Math.Ceiling((double)DetailModel.FirstOrDefault().TotalCount / PageSize);
                    double moddedValue = Math.Floor((double)DetailModel.Count / PageSize);
                    if (moddedValue < floorValue)
                    {
                        return (int)moddedValue + 1;
                    }
                    else
                    {
                        return (int)moddedValue;
                    }
                }

            }
        }
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="InstitutionsFilterPageDetailViewModel"/> class.
        /// </summary>
        public InstitutionsFilterPageDetailViewModel()
        {
            SearchBarCommand = new Command(async (parameter) =>
            {
                // The latest text is kept on the view model before the search starts;
                // SearchTextChanged is async void, so the command does not wait for it to finish.
                SearchText = parameter as string;
                SearchTextChanged(parameter as string);
            });

            GoBackCommand = new Command(async (parameter) =>
            {
                // The new FilterTypes copies only LibraryModelType from the incoming one and marks
                // the transition as coming back from a filter detail page for the Institution
                // field.
                FilterTypes filterTypes = new FilterTypes
                {
                    LibraryModelType = FilterTypes.LibraryModelType,
                    TransitionModelType = TransitionModelType.FilterDetail,
                    SearchFields = ApiSDK.MyLibrary.SearchFields.Institution
                };

                // Goes one level up in the Shell stack; both values are JSON serialized and
                // URI-escaped so they survive the query string, under the same keys
                // ApplyQueryAttributes reads.
                await Shell.Current.GoToAsync($"..?DetailItemModel={Uri.EscapeDataString(JsonConvert.SerializeObject(SelectedItems))}&FilterTypes={Uri.EscapeDataString(JsonConvert.SerializeObject(filterTypes))}");
            });

            // Loading starts outside the constructor and is marshalled onto the main thread, where
            // the loading page and alert calls run; the constructor returns before any data
            // arrives.
            _ = Task.Run(async () =>
            {
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    await Initialize();


                }).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// Handles the search text changed.
        /// </summary>
        /// <param name="text">Text.</param>
        public async void SearchTextChanged(string text)
        {
            // The loading page is shown before the fetch and hidden in the callback, which runs on
            // both success and failure.
            await Utility.ShowLoadingPage();
            FetchInstitutions(text, async (error) =>
            {
                if (error != null)
                {
                    await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                }
                await Utility.HideLoadingPage();
            });
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        /// <returns>The initialize.</returns>
        public async Task Initialize()
        {
            await Utility.ShowLoadingPage();
            // Null text makes FetchInstitutions request the unfiltered first page.
            FetchInstitutions(null, async (error) =>
            {
                if (error != null)
                {
                    await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                }
                await Utility.HideLoadingPage();
            });
        }

        /// <summary>
        /// Called when appearing.
        /// </summary>
        public void OnAppearing()
        {
        }

        /// <summary>
        /// Called when disappearing.
        /// </summary>
        public void OnDisappearing()
        {
        }

        /// <summary>
        /// Fetches the institutions.
        /// </summary>
        /// <param name="PageNo">Page no.</param>
        public async void FetchInstitutions(string text, Action<XMError> Action, int PageNo = -1)
        {
            try
            {
                // The default of -1 means the first page; Initialize and SearchTextChanged both
                // rely on it, so every search restarts from page 1.
                int PageNumber = (PageNo == -1) ? 1 : PageNo;
                isLoading = true;
                ObservableCollection<Institution> Institution = null;
                // Null or empty text selects the unfiltered API overload; any other text goes to
                // the search overload.
                if (text == null || text.Count() == 0)
                {
                    Institution = await _mobileApi.GetAllInstitutions(PageNumber, PageSize);
                }
                else
                {
                    Institution = await _mobileApi.GetAllInstitutions(text, PageNumber, PageSize);
                }
                isLoading = false;
                if (Institution != null && Institution.Count > 0)
                {
                    // Page 1 replaces the whole list, which is how a new search drops earlier
                    // results; later pages are appended to the existing list.
                    if (PageNumber == 1)
                    {
                        DetailModel = Institution;
                    }
                    else
                    {
                        if (Institution.Count > 0)
                        {
                            foreach (var lecture in Institution)
                            {
                                DetailModel.Add(lecture);
                            }
                        }
                    }
                    // The predicate always returns true, so no institution is dropped; the rebuild
                    // sets IsSelected on items whose ID, as a string, equals a selected ItemId,
                    // and assigning the new collection raises the change notification. This step
                    // only sets flags, it does not clear them.
                    DetailModel = new ObservableCollection<Institution>(DetailModel.Where(s =>
                   {
                       if (SelectedItems != null)
                       {
                           foreach (var item in SelectedItems)
                           {
                               if (item.ItemId == s.ID.ToString())
                               {
                                   s.IsSelected = true;
                               }
                           }
                       }

                       return true;
                   }));

                    Action.Invoke(null);

                }
                else if (Institution != null)
                {
                    // An empty first page clears the list; an empty later page ends paging.
                    if (PageNumber == 1)
                    {
                        DetailModel = new ObservableCollection<Institution>();
                    }
                    Action.Invoke(null);
                }
                else
                {
                    // A missing result goes to the error callback and shows the alert.
                    throw new Exception("No Lectures found");
                }
            }
            catch (Exception ex)
            {
                // Any exception, including the one thrown for a null result, reaches the caller as
                // an XMError carrying its message and is then logged.
                Action.Invoke(new XMError { ErrorCode = Services.API_Services.ErrorCode.ApiErrors, ErrorMsg = ex.Message });
                ex.AnalyticsLogError("Error while applying Filter Attributes Institutions.");
            }
        }

        /// <summary>
        /// Applies the query attributes.
        /// </summary>
        /// <param name="query">Query.</param>
        public void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            try
            {
                // Both keys must be present; a missing key or bad JSON throws and is logged, and
                // if this first line fails, FilterTypes keeps its earlier value. Values are
                // URL-decoded before JSON parsing.
                SelectedItems = JsonConvert.DeserializeObject<ObservableCollection<SearchFilter>>(HttpUtility.UrlDecode(query["DetailItemModel"]));
                FilterTypes = JsonConvert.DeserializeObject<FilterTypes>(HttpUtility.UrlDecode(query[nameof(FilterTypes)]));
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while fetching Institutions.");
            }
        }
    }
}
