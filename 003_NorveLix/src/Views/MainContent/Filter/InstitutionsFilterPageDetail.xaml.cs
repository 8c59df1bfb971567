/*
 * Code-behind for a filter page that lists institutions with paged loading, a search box and
 * multi-select. The page creates one view model and binds to it, so the list, search bar and
 * handlers all read and write the same state. Clearing the search box sends the empty text to the
 * view model. When the last loaded row scrolls into view, the next page is fetched. Tapping a row
 * toggles its selection and keeps a set of Institution search filters in step with it. Page appear
 * and disappear events are forwarded to the view model.
 */
using System;
using System.Linq;
using ApiSDK.MyLibrary;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using NorveLix.ViewModels.Library.FilterandSort;
using NorveLix.Utils;
using NorveLix.Resources;

namespace NorveLix.Views.MainContent.Filter
{
    public partial class InstitutionsFilterPageDetail : ContentPage
    {
        InstitutionsFilterPageDetailViewModel ViewModel = new InstitutionsFilterPageDetailViewModel();
        public InstitutionsFilterPageDetail()
        {
            InitializeComponent();
            BindingContext = ViewModel;
            SearchBar.TextChanged += (sender, e) =>
            {
                var updatedText = e.NewTextValue;
                // Only a null or empty value is forwarded here, so clearing the box resets the
                // search, while typing non-empty text does not start a search from this handler.
                if (updatedText == null || updatedText.Length <= 0)
                {
                    ViewModel.SearchText = updatedText;
                    ViewModel.SearchTextChanged(updatedText);
                }
            };
            listView.ItemAppearing += async (sender, e) =>
            {
                // Paging stops while a load is running, when nothing is loaded, or when everything
                // is loaded; for example, 40 items with the first item's TotalCount at 40 means no
                // further fetch.
                if (ViewModel.isLoading || ViewModel.DetailModel.Count == 0 || ViewModel.DetailModel.Count == (ViewModel.DetailModel.FirstOrDefault()?.TotalCount ?? 0))
                {
                    return;
                }

                if (e.ItemData == ViewModel.DetailModel[ViewModel.DetailModel.Count - 1])
                {
                    // Runs only for the last loaded item; the callback treats a non-null argument
                    // as an error, and it hides the loading page in both cases.
                    await Utility.ShowLoadingPage();
                    ViewModel.FetchInstitutions(ViewModel.SearchText, async a =>
                    {
                        if (a != null)
                        {
                            await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                        }
                        await Utility.HideLoadingPage();
                        
                    }, ViewModel.PageNumber);
                }
            };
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

        async void listView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                var newInstitution = e.ItemData as ApiSDK.Institution;
                // Flips the tapped item's flag and writes it back at the same index, so the list
                // reflects the change.
                newInstitution.IsSelected = !newInstitution.IsSelected;
                var itemIndex = ViewModel.DetailModel.IndexOf(newInstitution);
                var currentDetail = ViewModel.DetailModel;
                currentDetail[itemIndex] = newInstitution;
                // Selections are matched by the institution ID as a string: an existing match is
                // removed, otherwise a new Institution filter is added, and the collection is
                // created on first use.
                var selectedItem = ViewModel.SelectedItems?.Where(a => a.ItemId == newInstitution.ID.ToString()).FirstOrDefault();
                if (selectedItem != null)
                {
                    ViewModel.SelectedItems.Remove(selectedItem);
                }
                else
                {
                    if (ViewModel.SelectedItems == null)
                    {
                        ViewModel.SelectedItems = new System.Collections.ObjectModel.ObservableCollection<SearchFilter>();
                    }
                    ViewModel.SelectedItems.Add(new SearchFilter
                    {
                        FilterType = SearchFields.Institution,
                        ItemId = newInstitution.ID.ToString(),
                        Value = newInstitution.ID.ToString(),
                    });
                }
                ViewModel.DetailModel = currentDetail;
            }
            catch (Exception ex)
            {
                
                // Any exception, including a tapped item that is not an Institution (the null cast
                // fails at the toggle), shows a generic alert and is logged.
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                ex.AnalyticsLogError("Error while tapping on list item on Institution Filter Page Detail");
            }
        }
    }
}
