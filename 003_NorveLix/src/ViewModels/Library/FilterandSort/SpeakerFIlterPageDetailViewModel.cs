/*
 * Drives a page where the user picks speakers as a library filter, loading them from the API in
 * pages. The constructor queues Initialize on the main thread; Initialize and the search command
 * both go through SearchTextChanged's pattern of showing a loading page and calling FetchSpeakers,
 * with null text for the unfiltered list. FetchSpeakers replaces or extends DetailModel and marks
 * speakers whose SpeakerId matches an ItemId in SelectedItems, which ApplyQueryAttributes fills
 * from the Shell query. The back command sends the selection to the previous page tagged with the
 * Speaker search field.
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
    /// Speaker FIlter Page Detail view model.
    /// </summary>
    public class SpeakerFIlterPageDetailViewModel : BaseViewModel, IQueryAttributable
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
        private ObservableCollection<SpeakerDetail> detailModel;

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
        public ObservableCollection<SpeakerDetail> DetailModel
        {
            get
            {
                return detailModel;
            }

            set
            {
                detailModel = value;
                // The literal name must match the property for bound views to refresh.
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
                // TotalCount comes from the first speaker only; an empty list or a zero total
                // reports page 1.
                if (DetailModel == null || DetailModel.Count == 0 || DetailModel.FirstOrDefault().TotalCount == 0)
                {
                    return 1;
                }
                else
                {
                    int totalCount = DetailModel.FirstOrDefault().TotalCount / PageSize;
                    int lectureListCount = DetailModel.Count / PageSize;
                    // With a page size of 20 and TotalCount 45, floorValue is ceiling(45/20) = 3;
                    // 20 loaded items give moddedValue 1 and return 2, 45 items give 2 and return
                    // 3.
                    double floorValue = Math.Ceiling((double)DetailModel.FirstOrDefault().TotalCount / PageSize);
                    double moddedValue = Math.Floor((double)DetailModel.Count / PageSize);
                    if (moddedValue < floorValue)
                    {
                        return (int)moddedValue + 1;
                    }
                    else
                    {
                        // Once the count of full pages held reaches the total page count, that
                        // count is returned as is: 60 items against a total of 45 with page size
                        // 20 give 3.
                        return (int)moddedValue;
                    }
                }

            }
        }
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="SpeakerFIlterPageDetailViewModel"/> class.
        /// </summary>
        public SpeakerFIlterPageDetailViewModel()
        {
            SearchBarCommand = new Command(async (parameter) =>
            {
                // The text is stored before searching; SearchTextChanged is async void, so the
                // command returns without waiting.
                SearchText = parameter as string;
                SearchTextChanged(parameter as string);
            });

            GoBackCommand = new Command(async (parameter) =>
            {
                // The new FilterTypes copies only LibraryModelType and marks a return from a
                // filter detail page for the Speaker field.
                FilterTypes filterTypes = new FilterTypes
                {
                    LibraryModelType = FilterTypes.LibraryModelType,
                    TransitionModelType = TransitionModelType.FilterDetail,
                    SearchFields = ApiSDK.MyLibrary.SearchFields.Speaker
                };

                // Goes one level up in the Shell stack with both values JSON serialized and
                // URI-escaped, under the keys ApplyQueryAttributes reads.
                await Shell.Current.GoToAsync($"..?DetailItemModel={Uri.EscapeDataString(JsonConvert.SerializeObject(SelectedItems))}&FilterTypes={Uri.EscapeDataString(JsonConvert.SerializeObject(filterTypes))}");
            });

            // Loading is deferred past the constructor and run on the main thread, where the
            // loading page and alerts are shown.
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
            // The callback hides the loading page whether the fetch succeeded or failed.
            await Utility.ShowLoadingPage();
            FetchSpeakers(text, async (error) =>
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
            // Null text asks FetchSpeakers for the unfiltered first page.
            FetchSpeakers(null, async (error) =>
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
        /// Fetches the speakers.
        /// </summary>
        /// <param name="PageNo">Page no.</param>
        public async void FetchSpeakers(string text, Action<XMError> Action, int PageNo = -1)
        {
            try
            {
                // -1 stands for the first page, so Initialize and every search start from page 1.
                int PageNumber = (PageNo == -1) ? 1 : PageNo;
                isLoading = true;
                ObservableCollection<SpeakerDetail> Speaker = null;
                // Null or empty text uses the unfiltered overload; other text is sent to the
                // search overload.
                if (text == null || text.Count() == 0)
                {
                    Speaker = await _mobileApi.GetAllSpeakers(PageNumber, PageSize);
                }
                else
                {
                    Speaker = await _mobileApi.GetAllSpeakers(text, PageNumber, PageSize);
                }
                isLoading = false;
                if (Speaker != null && Speaker.Count > 0)
                {
                    // The first page replaces the list, discarding earlier search results; later
                    // pages are appended.
                    if (PageNumber == 1)
                    {
                        DetailModel = Speaker;
                    }
                    else
                    {
                        if (Speaker.Count > 0)
                        {
                            foreach (var lecture in Speaker)
                            {
                                DetailModel.Add(lecture);
                            }
                        }
                    }
                    // Every speaker is kept, since the predicate returns true; the pass sets
                    // IsSelected where the SpeakerId string equals a selected ItemId, and the
                    // reassignment raises the change notification. Flags are only set here, not
                    // cleared.
                    DetailModel = new ObservableCollection<SpeakerDetail>(DetailModel.Where(s =>
                   {
                       if (SelectedItems != null)
                       {
                           foreach (var item in SelectedItems)
                           {
                               if (item.ItemId == s.SpeakerId.ToString())
                               {
                                   s.IsSelected = true;
                               }
                           }
                       }


                       return true;
                   }));

                    Action.Invoke(null);

                }
                else if (Speaker != null)
                {
                    // An empty first page clears the list; an empty later page ends paging.
                    if (PageNumber == 1)
                    {
                        DetailModel = new ObservableCollection<SpeakerDetail>();
                    }
                    // An empty result still counts as success: page 1 shows an empty list, and a
                    // later page leaves the loaded items as they are.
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
                // Exceptions, including the one raised for a null result, reach the caller as an
                // XMError with the message and are then logged.
                Action.Invoke(new XMError { ErrorCode = Services.API_Services.ErrorCode.ApiErrors, ErrorMsg = ex.Message });
                ex.AnalyticsLogError("Error while fetching Speakers.");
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
                // Both keys must be present; a missing key or bad JSON throws and is logged, and a
                // failure here leaves FilterTypes unchanged.
                SelectedItems = JsonConvert.DeserializeObject<ObservableCollection<SearchFilter>>(HttpUtility.UrlDecode(query["DetailItemModel"]));
                FilterTypes = JsonConvert.DeserializeObject<FilterTypes>(HttpUtility.UrlDecode(query[nameof(FilterTypes)]));
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while applying Filter Attributes Speakers.");
            }
        }
    }
}
