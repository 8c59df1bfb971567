/*
 * Provides a status filter page where tapping a list entry toggles whether that status is
 * selected. The tap handler flips the entry's IsSelected flag and writes the entry back into the
 * view model's DetailModel. It then adds or removes a matching SearchFilter in SelectedItems.
 * Appearing and disappearing events are passed on to the view model.
 */
using NorveLix.Resources;
using NorveLix.Utils;
using NorveLix.ViewModels.Library.FilterandSort;
using ApiSDK.MyLibrary;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using NorveLix.Models;

namespace NorveLix.Views.MainContent.Filter
{
    public partial class StatusFIlterPageDetail : ContentPage
    {
        /// <summary>
        /// Built when the page is constructed and used both as the binding context and by the tap
        /// handler.
        /// </summary>
        StatusFIlterPageDetailViewModel ViewModel
               = new StatusFIlterPageDetailViewModel();

        public StatusFIlterPageDetail()
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            ViewModel.OnDisappearing();
            base.OnDisappearing();
        }

        private async void listView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                // Any ItemData that is not a StatusDetail fails this cast, and the catch block
                // handles it.
                var item = (StatusDetail)e.ItemData;
                item.IsSelected = !item.IsSelected;
                int selectedIndex = ViewModel.DetailModel.IndexOf(item);
                var detailModel = ViewModel.DetailModel;
                detailModel[selectedIndex] = item;

                // Filters are matched by the item's Id as a string, so a second tap removes what
                // the first added. For example, Id 5 adds ItemId "5", and tapping again finds and
                // removes it.
                var existingItem = ViewModel.SelectedItems?.Where(a => a.ItemId == item.Id.ToString()).FirstOrDefault();
                if (existingItem != null)
                {
                    ViewModel.SelectedItems.Remove(existingItem);
                }
                else
                {
                    // Handles a null SelectedItems, which the lookup above returns as no match.
                    if (ViewModel.SelectedItems == null)
                    {
                        ViewModel.SelectedItems = new ObservableCollection<SearchFilter>();
                    }
                    ViewModel.SelectedItems.Add(new SearchFilter
                    {
                        FilterType = SearchFields.Status,
                        ItemId = item.Id.ToString(),
                        Value = item.value.ToString(),
                    });
                }
                ViewModel.DetailModel = detailModel;
            }
            catch (Exception ex)
            {
                // Shows a short alert and a dialog, then logs the exception.
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                await Application.Current.MainPage.DisplayAlert(AppResource.SystemAlert, AppResource.SystemSomethingWrongMessage, AppResource.SystemOK);
                UtilityExtension.AnalyticsLogError(ex, "Error while tapping on list item on Status Filter Page Detail");
            }

        }
    }
}
