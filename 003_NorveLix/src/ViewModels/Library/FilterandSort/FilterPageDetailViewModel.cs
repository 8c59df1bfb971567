/*
 * Loads all specialties from the mobile API, sorts them by name, marks those whose id appears in
 * the selection received through Shell navigation, and publishes the result as DetailModel. The
 * search command fetches the list again and narrows it by case-insensitive substring. Going back
 * serializes SelectedItems and a FilterTypes into the query of the previous page. Fetch results
 * arrive through a callback, which also hides the loading page that the caller showed.
 */
using ApiSDK;
using ApiSDK.MyLibrary;
using NorveLix.Models;
using NorveLix.Resources;
using NorveLix.Services.API_Services;
using NorveLix.Utils;
using Newtonsoft.Json;
using Syncfusion.DataSource.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Input;
using Xamarin.Forms;

namespace NorveLix.ViewModels.Library.FilterandSort
{
    public class FilterPageDetailViewModel : BaseViewModel, IQueryAttributable
    {

        public ICommand SearchBarCommand { get; protected set; }
        public ICommand GoBackCommand { get; protected set; }
        public FilterTypes FilterTypes { get; set; }
        public ObservableCollection<SearchFilter> SelectedItems { get; set; }


        private ObservableCollection<SpecialtyDetail> detailModel;
        public ObservableCollection<SpecialtyDetail> DetailModel
        {
            get
            {
                return detailModel;
            }
            set
            {
                detailModel = value;
                OnPropertyChanged("DetailModel");
            }
        }





        public FilterPageDetailViewModel()
        {
            // The lambda does not await; SearchTextChanged is async void, so the command returns
            // before the fetch finishes.
            SearchBarCommand = new Command(async (parameter) =>
            {
                SearchTextChanged(parameter as string);
            });

            GoBackCommand = new Command(async (parameter) =>
            {
                // Carries forward the LibraryModelType received in ApplyQueryAttributes and tags
                // the return as a specialty detail transition.
                var filterType = new FilterTypes
                {
                    LibraryModelType = FilterTypes.LibraryModelType,
                    TransitionModelType = TransitionModelType.FilterDetail,
                    SearchFields = SearchFields.Specialty
                };
                // The ".." route pops one page, and both values are JSON-encoded and URL-escaped
                // so they can travel as query parameters.
                await Shell.Current.GoToAsync($"..?DetailItemModel={Uri.EscapeDataString(JsonConvert.SerializeObject(SelectedItems))}&FilterTypes={Uri.EscapeDataString(JsonConvert.SerializeObject(filterType))}",true);
            });

            // The constructor starts Initialize without waiting, and the work is moved onto the
            // main thread because it shows and hides UI.
            Task.Run(async () => { await Device.InvokeOnMainThreadAsync(async () => await Initialize()).ConfigureAwait(false); });
        }


        public async Task Initialize()
        {
            await Utility.ShowLoadingPage();
            // The call is not awaited, so Initialize returns once the loading page is shown; the
            // callback hides it on both the success and the error path.
            FetchSpecialities(async (error, response) =>
            {
                if (error == null)
                {
                    DetailModel = response;
                }
                else
                    await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);

                await Utility.HideLoadingPage();
            });
        }


        public async void SearchTextChanged(string text)
        {
            await Utility.ShowLoadingPage();

            FetchSpecialities(async (error, response) =>
            {
                if (error == null)
                {
                    // A null or empty text shows the full list; for example, "card" keeps
                    // "Cardiology" because both sides are lower-cased.
                    if (text?.Length > 0)
                    {
                        DetailModel = new ObservableCollection<SpecialtyDetail>(response.Where(w => w.SpecialtyName.ToLower().Contains(text.ToLower())));
                    }
                    else
                        DetailModel = response;
                }
                else
                    await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);

                await Utility.HideLoadingPage();
            });
        }

        public async void OnAppearing()
        {
        }

        public void OnDisappearing()
        {
        }

        /// <summary>
        /// Any exception, including a null result reaching Where, is turned into an XMError passed
        /// to the callback, so callers must check the error before using the collection.
        /// </summary>
        public async void FetchSpecialities(System.Action<XMError, ObservableCollection<SpecialtyDetail>> Action)
        {
            try
            {
                var objSpecs = await this._mobileApi.GetAllSpecialties();
                if(objSpecs != null && objSpecs.Count() > 0)
                {
                    // Sorting descending and then reversing gives ascending order: B, A, C becomes
                    // C, B, A and then A, B, C.
                    objSpecs = objSpecs.ToList().OrderByDescending(x => x.SpecialtyName).Reverse().ToObservableCollection();
                }

                // The predicate always returns true. It only sets IsSelected on items whose
                // SpecialtyId text equals a selected ItemId, and this runs as the collection
                // constructor enumerates the items.
                Action.Invoke(null, new ObservableCollection<SpecialtyDetail>(objSpecs.Where(e => {
                    if (SelectedItems != null)
                    {
                        foreach (var selectedItem in SelectedItems)
                        {
                            if (selectedItem.ItemId == e.SpecialtyId.ToString())
                            {
                                e.IsSelected = true;
                            }
                        }
                    }
                    return true; })));
            }
            catch (Exception e)
            {
                Action.Invoke(new XMError() { ErrorCode = ErrorCode.ApiErrors, ErrorMsg = e.Message }, null);// Error
                UtilityExtension.AnalyticsLogError(e, "Error while fetching Specialities.");
            }
        }

        public void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            try
            {
                // A missing key throws and is logged; if only FilterTypes fails, SelectedItems has
                // already been replaced.
                SelectedItems = JsonConvert.DeserializeObject<ObservableCollection<SearchFilter>>(HttpUtility.UrlDecode(query["DetailItemModel"]));
                FilterTypes = JsonConvert.DeserializeObject<FilterTypes>(HttpUtility.UrlDecode(query["FilterTypes"]));
            }
            catch(Exception ex)
            {
                UtilityExtension.AnalyticsLogError(ex, "Error while applying Attributes.");
            }
        }
    }
}
