/*
 * Lists four fixed status filters, marks the ones already chosen, and sends the chosen set back to
 * the previous Shell page. Shell passes the current selection and filter type in as URL-encoded
 * JSON through ApplyQueryAttributes. The constructor queues Initialize onto the main thread, and
 * Initialize flags the matching items as selected. GoBackCommand serializes SelectedItems together
 * with a new FilterTypes into the back-navigation query. SelectedItems carries the selection in
 * both directions, and this class assigns it only in ApplyQueryAttributes.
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
using NorveLix.Models;
using NorveLix.Services;
using NorveLix.Utils;
using NorveLix.Services.API_Services;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace NorveLix.ViewModels.Library.FilterandSort
{
    public class StatusFIlterPageDetailViewModel : BaseViewModel, IQueryAttributable
    {

        #region Properties

        public ICommand SearchBarCommand { get; protected set; }

        public ICommand GoBackCommand { get; protected set; }

        public FilterTypes FilterTypes { get; set; }

        /// <summary>
        /// This stays null until ApplyQueryAttributes succeeds. While it is null, Initialize skips
        /// the marking, and GoBackCommand sends the JSON text null.
        /// </summary>
        public ObservableCollection<SearchFilter> SelectedItems { get; set; }



        ObservableCollection<StatusDetail> detailModel;
        public ObservableCollection<StatusDetail> DetailModel
        {
            get => detailModel;
            set
            {
                detailModel = value;
                OnPropertyChanged(nameof(DetailModel));
            }
        }

        #endregion

        #region Constructor

        public StatusFIlterPageDetailViewModel()
        {
            DetailModel = new ObservableCollection<StatusDetail>()
            {

                new StatusDetail()
                {

                    // Id is the value matched against SearchFilter.ItemId in Initialize, compared
                    // as a string, so Id 2 matches ItemId "2".
                    Id = 1,
                    value =0,
                    Name = "Not Started",


                },

                new StatusDetail()
                {

                    Id = 2,
                    value =1,
                    Name="In Progress",


                },


                new StatusDetail()
                {

                    Id = 3,
                    value =2,
                    Name= "Listened",


                },


                new StatusDetail()
                {

                    Id =4,
                    value =3,
                    Name="Completed"

                }

            };

            GoBackCommand = new Command(async (parameter) =>
            {
                var filterTypes = new FilterTypes
                {
                    LibraryModelType = FilterTypes.LibraryModelType,
                    TransitionModelType = TransitionModelType.FilterDetail,
                    SearchFields = SearchFields.Status,
                };
                // The selection and filter type travel back as JSON in the query string.
                // SearchFields is set to Status so the receiving page knows which filter
                // produced the list. LibraryModelType is copied from the incoming FilterTypes, so
                // this throws if ApplyQueryAttributes never set it.
                await Shell.Current.GoToAsync("..?DetailItemModel=" + Uri.EscapeDataString(JsonConvert.SerializeObject(SelectedItems)) + "&FilterTypes=" + Uri.EscapeDataString(JsonConvert.SerializeObject(filterTypes)), true);
            });

            // Task.Run lets the constructor return at once, and Initialize then runs on the main
            // thread, so the DetailModel replacement happens on the UI thread.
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

        public async Task Initialize()
        {

            // Where always returns true, so it keeps every status and is used only for its side
            // effect of setting IsSelected. Wrapping the result in a new collection makes the
            // DetailModel setter raise a change notification. This code only ever sets IsSelected
            // to true and never clears it.
            DetailModel = new ObservableCollection<StatusDetail>(DetailModel.Where(e =>
            {

                if (SelectedItems != null)
                {
                    foreach (var f in SelectedItems)
                    {
                        if (f.ItemId == e.Id.ToString())
                        {
                            e.IsSelected = true;
                        }
                    }
                }

                return true;
            }));
        }


        public void OnAppearing()
        {
        }

        public void OnDisappearing()
        {
        }

        public void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            try
            {
                // Both keys must be present. If DetailItemModel is missing, neither property is
                // assigned. If only FilterTypes is missing, SelectedItems is set but FilterTypes
                // keeps its earlier value. In either case the KeyNotFoundException is only logged.
                // UrlDecode undoes the percent-encoding of the JSON.
                SelectedItems = JsonConvert.DeserializeObject<ObservableCollection<SearchFilter>>(HttpUtility.UrlDecode(query["DetailItemModel"]));
                FilterTypes = JsonConvert.DeserializeObject<FilterTypes>(HttpUtility.UrlDecode(query["FilterTypes"]));
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while applying Filter Attributes Status.");
            }
        }

        #endregion
    }
}
