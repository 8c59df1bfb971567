/*
 * Offers a fixed list of four publication-date ranges for a library filter and returns the user's
 * choice to the previous page. The constructor fills DetailModel, builds the back command and
 * queues Initialize on the main thread. Initialize sets IsSelected on each option whose Id matches
 * an ItemId in SelectedItems, which ApplyQueryAttributes fills from the Shell query. No API call
 * is made; the back command tags the selection with the PublicationDate search field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ApiSDK.MyLibrary;
using NorveLix.Models;
using NorveLix.Utils;
using NorveLix.Views;
using Newtonsoft.Json;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Web;

namespace NorveLix.ViewModels.Library.FilterandSort
{
    /// <summary>
    /// Publication FIlter Page Detail view model.
    /// </summary>
    public class PublicationFIlterPageDetailViewModel : BaseViewModel, IQueryAttributable
    {
        /// <summary>
        /// The detail model.
        /// </summary>
        private ObservableCollection<PublicationDetail> detailModel;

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
        public ObservableCollection<PublicationDetail> DetailModel
        {
            get
            {
                return detailModel;
            }

            set
            {
                detailModel = value;
                // The property name is passed as a literal, so it must be kept in step with the
                // property if renamed.
                OnPropertyChanged("DetailModel");
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see
        /// cref="PublicationFIlterPageDetailViewModel"/> class.
        /// </summary>
        public PublicationFIlterPageDetailViewModel()
        {
            // The options are built locally, and their Id values are what Initialize compares with
            // SearchFilter.ItemId, so each Id must stay distinct.
            DetailModel = new ObservableCollection<PublicationDetail>
                {
                    new PublicationDetail
                    {
                        Id = 1,
                        Name = "Past 30 Days",
                        PubType = PubDateType.days30
                    },
                    new PublicationDetail
                    {
                        Id = 2,
                        Name = "Past 60 Days",
                        PubType = PubDateType.days60
                    },
                    new PublicationDetail
                    {
                        Id = 3,
                        Name = "Past 365 Days",
                        PubType = PubDateType.days365
                    },
                    new PublicationDetail
                    {
                        Id = 4,
                        Name = "All",
                        PubType = PubDateType.all
                    }
                };
            // The returned FilterTypes keeps LibraryModelType from the incoming one and names
            // PublicationDate as the field the selection belongs to.
            GoBackCommand = new Command(async (parameter) =>
            {
                FilterTypes filterTypes = new FilterTypes
                {
                    LibraryModelType = FilterTypes.LibraryModelType,
                    TransitionModelType = TransitionModelType.FilterDetail,
                    SearchFields = ApiSDK.MyLibrary.SearchFields.PublicationDate
                };

                // Goes one level up with the selection and the new FilterTypes as URI-escaped
                // JSON, under the keys ApplyQueryAttributes reads.
                await Shell.Current.GoToAsync($"..?DetailItemModel={Uri.EscapeDataString(JsonConvert.SerializeObject(SelectedItems))}&FilterTypes={Uri.EscapeDataString(JsonConvert.SerializeObject(filterTypes))}");
            });

            // Initialize runs on the main thread after construction, so it marks options from
            // whatever SelectedItems holds by then and leaves all unmarked if SelectedItems is
            // still null.
            _ = Task.Run(async () =>
            {
                await Device.InvokeOnMainThreadAsync(async () =>
                {
                    await Initialize();


                }).ConfigureAwait(false);
            });
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        /// <returns>The initialize.</returns>
        public async Task Initialize()
        {
            // Nothing here is awaited, so Initialize runs synchronously; the always-true predicate
            // keeps all four options, and the new collection raises the change notification after
            // the flags are set.
            DetailModel = new ObservableCollection<PublicationDetail>(DetailModel.Where(s =>
            {
                if (SelectedItems != null)
                {
                    foreach (var item in SelectedItems)
                    {
                        if (item.ItemId == s.Id.ToString())
                        {
                            s.IsSelected = true;
                        }
                    }
                }

                return true;
            }));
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
        /// Applies the query attributes.
        /// </summary>
        /// <param name="query">Query.</param>
        public void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            try
            {
                // Both query keys must be present; a missing key or bad JSON is caught and logged,
                // and a failure on the first line leaves FilterTypes unchanged.
                SelectedItems = JsonConvert.DeserializeObject<ObservableCollection<SearchFilter>>(HttpUtility.UrlDecode(query["DetailItemModel"]));
                FilterTypes = JsonConvert.DeserializeObject<FilterTypes>(HttpUtility.UrlDecode(query[nameof(FilterTypes)]));
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while applying Filter Attributes Publications.");
            }
        }
    }
}
