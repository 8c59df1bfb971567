/*
 * Shows a bound list of specialty filter details and keeps the view model's selected filters in
 * step with taps on that list. The page's lifecycle events and a cleared search bar are passed on
 * to the view model. A tap flips the item's selection and then adds or removes the matching
 * Specialty filter.
 */
using NorveLix.Resources;
using NorveLix.Utils;
using NorveLix.ViewModels.Library.FilterandSort;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq.Expressions;
using ApiSDK;
using ApiSDK.MyLibrary;


namespace NorveLix.Views.MainContent.Filter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterPageDetail : ContentPage
    {
        /// <summary>
        /// Created once per page, then used both as the BindingContext and by every handler here.
        /// </summary>
        FilterPageDetailViewModel ViewModel = new FilterPageDetailViewModel();
        public FilterPageDetail()
        {
            InitializeComponent();
            BindingContext = ViewModel;

            SearchBar.TextChanged += (sender, e) =>
            {
                // Text is passed on only when the search bar is cleared to null or empty; this
                // handler does not forward typed text.
                if (e.NewTextValue == null || e.NewTextValue.Length == 0)
                {
                    ViewModel.SearchTextChanged(e.NewTextValue);
                }
            };




        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The base runs first when the page appears, and the view model runs first when the
            // page disappears.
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
                Device.BeginInvokeOnMainThread(() =>
                {
                    var selecteditem = (SpecialtyDetail)e.ItemData;

                    // The tapped item's selection is toggled and then matched against
                    // SelectedItems by SpecialtyId as text; a match is removed, otherwise a
                    // Specialty filter is added, so each tap flips the filter in step with
                    // the checkbox.
                    selecteditem.IsSelected = !selecteditem.IsSelected;
                    var index = ViewModel.DetailModel.IndexOf(selecteditem);
                    var modelList = ViewModel.DetailModel;

                    // Writes the toggled item back into its own slot in the list.
                    modelList[index] = selecteditem;


                    var itemSelected = ViewModel.SelectedItems?.Where(o => o.ItemId == selecteditem.SpecialtyId.ToString()).FirstOrDefault();
                    if (itemSelected != null)
                        ViewModel.SelectedItems.Remove(itemSelected);
                    else
                    {
                        // SelectedItems is created lazily, and only when the first filter is
                        // added.
                        if (ViewModel.SelectedItems == null)
                            ViewModel.SelectedItems = new System.Collections.ObjectModel.ObservableCollection<SearchFilter>();

                        // The ItemId stores the id as text, so the lookup above can match it on a
                        // later tap; the Value holds the guid.
                        ViewModel.SelectedItems.Add(new SearchFilter() { FilterType = SearchFields.Specialty, ItemId = selecteditem.SpecialtyId.ToString(), Value = selecteditem.SpecialtyGuid.ToString() });
                    }
                    ViewModel.DetailModel = modelList;
                });

            }
            catch (Exception ex)
            {
                // On a failure the user first sees a short alert, and then the error is logged.
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                UtilityExtension.AnalyticsLogError(ex, "Error while tapping on list item on Filter Page Detail");
            }
        }
    }

}
