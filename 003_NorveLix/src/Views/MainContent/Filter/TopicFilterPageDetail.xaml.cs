/*
 * Code-behind for a page that shows a paged, searchable list of topics and lets the user toggle
 * topics into a filter selection. The constructor wires two handlers. The search-bar handler
 * passes the text to the view model only when the text is cleared. The item-appearing handler
 * fetches the next page when the last loaded item scrolls into view. Tapping an item flips its
 * selection flag and adds or removes a matching Topic SearchFilter in the view model's
 * SelectedItems.
 */
using NorveLix.Utils;
using NorveLix.ViewModels;
using NorveLix.ViewModels.Library.FilterandSort;
using NorveLix.Views.MainContent.Views;
using ApiSDK;
using ApiSDK.MyLibrary;
using Syncfusion.ListView.XForms;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace NorveLix.Views.MainContent.Filter
{
    public partial class TopicFilterPageDetail : Xamarin.Forms.ContentPage
    {
        TopicFilterPageDetailViewModel ViewModel = new TopicFilterPageDetailViewModel();
        public TopicFilterPageDetail()
        {
            InitializeComponent();
            BindingContext = ViewModel;

            SearchBar.TextChanged += (sender, e) =>
            {
                string searchText = e.NewTextValue;

                // Only empty or null text is forwarded here, so typing does not reach the view
                // model through this handler.
                if (string.IsNullOrEmpty(searchText))
                {
                    ViewModel.SearchText = searchText;
                    ViewModel.SearchTextChanged(searchText);
                }
            };
            listView.ItemAppearing += async (sender, e) =>
            {
                // No fetch while a load is running, when the list is empty, or when every item is
                // loaded; for example, 40 items with a TotalCount of 40 on the first item stops
                // paging.
                if (ViewModel.isLoading || ViewModel.DetailModel.Count == 0 || ViewModel.DetailModel.Count == ViewModel.DetailModel.FirstOrDefault().TotalCount)
                {
                    return;
                }
                var allItem = ViewModel.DetailModel[ViewModel.DetailModel.Count - 1];
                // The next page is requested only when the last loaded item appears.
                if (e.ItemData == allItem)
                {
                    await Utility.ShowLoadingPage();
                    ViewModel.FetchTopics(ViewModel.SearchText, async (a) =>
                    {
                        // A non-null callback argument carries an error message, which is shown as
                        // an alert; the loading overlay is hidden in both cases.
                        if (a != null)
                        {
                            await Utility.ShortAlert(a.ErrorMsg);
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
                var item = (TopicsDetail)e.ItemData;
                item.IsSelected = !item.IsSelected;
                var index = ViewModel.DetailModel.IndexOf(item);
                var newItem = ViewModel.DetailModel;
                newItem[index] = item;
                // An existing selection is matched by comparing its ItemId with the topic id as a
                // string.
                var Item = ViewModel?.SelectedItems?.Where(a => a.ItemId == item.TopicId.ToString())?.FirstOrDefault();
                if (Item != null)
                {
                    ViewModel.SelectedItems.Remove(Item);
                }
                else
                {
                    // SelectedItems is created on the first selection if it is still null.
                    if (ViewModel.SelectedItems == null)
                    {
                        ViewModel.SelectedItems = new System.Collections.ObjectModel.ObservableCollection<SearchFilter>();
                    }
                    ViewModel.SelectedItems.Add(new SearchFilter()
                    {
                        FilterType = SearchFields.Topic,
                        ItemId = item.TopicId.ToString(),
                        Value = item.TopicsGuid.ToString()
                    });
                }
                ViewModel.DetailModel = newItem;
            }
            catch (Exception ex)
            {
                // Any failure while toggling shows a generic alert and is logged instead of
                // propagating.
                await Utility.ShortAlert(NorveLix.Resources.AppResource.SystemSomethingWrongMessage);
                ex.AnalyticsLogError("Error while tapping on list item on Topic Filter Page Detail");
            }
        }
    }
}
