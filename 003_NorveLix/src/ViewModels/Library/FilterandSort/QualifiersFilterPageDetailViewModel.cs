/*
 * Lists qualifiers for a library filter from one unpaged request. Initialize and SearchTextChanged
 * both call FetchSpecialities, which gets the full list from the API, marks items whose
 * QualifiesId matches a selected ItemId, and passes the new collection to a callback instead of
 * storing it. The callers choose what goes into DetailModel, and searching filters the full list
 * on the client, so each search repeats the whole request. The back command returns SelectedItems
 * tagged with the Qualifies search field.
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

namespace NorveLix.ViewModels.Library.FilterandSort
{
    /// <summary>
    /// Qualifiers Filter Page Detail view model.
    /// </summary>
    public class QualifiersFilterPageDetailViewModel : BaseViewModel, IQueryAttributable
    {
        /// <summary>
        /// The detail model.
        /// </summary>
        private ObservableCollection<QualifiesDetail> detailModel;

        /// <summary>
        /// The search bar command.
        /// </summary>
        public ICommand SearchBarCommand { get; protected set; }

        /// <summary>
        /// The go back command.
        /// </summary>
        public ICommand GoBackCommand { get; protected set; }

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
        public ObservableCollection<QualifiesDetail> DetailModel
        {
            get
            {
                return detailModel;
            }

            set
            {
                detailModel = value;
                // Views only refresh through this notification, and the name is a literal string
                // that must match the property.
                OnPropertyChanged("DetailModel");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QualifiersFilterPageDetailViewModel"/> class.
        /// </summary>
        public QualifiersFilterPageDetailViewModel()
        {
            SearchBarCommand = new Command(async (parameter) =>
            {
                // The text is not stored; it only drives this one search.
                SearchTextChanged(parameter as string);
            });

            GoBackCommand = new Command(async (parameter) =>
            {
                // The returned FilterTypes copies LibraryModelType and names Qualifies as the
                // field the selection belongs to.
                FilterTypes filterTypes = new FilterTypes
                {
                    LibraryModelType = FilterTypes.LibraryModelType,
                    TransitionModelType = TransitionModelType.FilterDetail,
                    SearchFields = ApiSDK.MyLibrary.SearchFields.Qualifies
                };

                // The selection and the new FilterTypes go back one level as URI-escaped JSON
                // under the keys ApplyQueryAttributes reads.
                await Shell.Current.GoToAsync($"..?DetailItemModel={Uri.EscapeDataString(JsonConvert.SerializeObject(SelectedItems))}&FilterTypes={Uri.EscapeDataString(JsonConvert.SerializeObject(filterTypes))}");
            });

            // Queued onto the main thread so the constructor returns at once and the loading page
            // and alerts run on the UI thread.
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
            // The loading page is hidden inside the callback, which runs on both the success and
            // the error path.
            await Utility.ShowLoadingPage();
            FetchSpecialities(async (error, response) =>
            {
                if (error == null)
                {
                    if (string.IsNullOrEmpty(text))
                    {
                        // Null or empty text shows the whole fetched list.
                        DetailModel = response;
                    }
                    else
                    {
                        // A case-insensitive substring match on QualifiesName: the text "car"
                        // keeps a name such as "Cardiology", since both sides are lowercased
                        // first.
                        DetailModel = new ObservableCollection<QualifiesDetail>(response.Where(w => w.QualifiesName.ToLower().Contains(text.ToLower())));
                    }

                }
                else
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
            FetchSpecialities(async (error, response) =>
            {
                if (error == null)
                {
                    // On success the full list, with selections already marked, becomes the page's
                    // content.
                    DetailModel = response;
                }
                else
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
        /// Fetchs the specialities.
        /// </summary>
        public async void FetchSpecialities(Action<XMError, ObservableCollection<QualifiesDetail>> Action)
        {
            try
            {
                // No paging or text is sent; a null result makes the Where call below throw
                // ArgumentNullException, which ends in the catch as an error.
                ObservableCollection<QualifiesDetail> Speaker = await _mobileApi.GetAllQualifies();


                // The ObservableCollection constructor enumerates the query at once, so the
                // IsSelected flags are set before the callback sees the collection; the predicate
                // keeps every item.
                Action.Invoke(null, new ObservableCollection<QualifiesDetail>(Speaker.Where(s =>
                {
                    if (SelectedItems != null)
                    {
                        foreach (var item in SelectedItems)
                        {
                            if (item.ItemId == s.QualifiesId.ToString())
                            {
                                s.IsSelected = true;
                            }
                        }
                    }

                    return true;
                })));

            }
            catch (Exception ex)
            {
                // The collection is null on error; both callers read it only when the error is
                // null.
                Action.Invoke(new XMError { ErrorCode = Services.API_Services.ErrorCode.ApiErrors, ErrorMsg = ex.Message }, null);
                ex.AnalyticsLogError("Error while fetching Qualifiers.");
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
                // Both keys must be in the query; a missing key or bad JSON is logged, and a
                // failure on the first line leaves FilterTypes unchanged.
                SelectedItems = JsonConvert.DeserializeObject<ObservableCollection<SearchFilter>>(HttpUtility.UrlDecode(query["DetailItemModel"]));
                FilterTypes = JsonConvert.DeserializeObject<FilterTypes>(HttpUtility.UrlDecode(query[nameof(FilterTypes)]));
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while applying Filter Attributes Qualifiers.");
            }
        }
    }
}
