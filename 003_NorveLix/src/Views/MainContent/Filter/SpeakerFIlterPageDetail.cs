/*
 * Runs a speaker filter list page. A view model is bound as the page's binding context and
 * supplies the speaker rows. Clearing the search bar is passed to the view model, and the next
 * page is fetched when the last row appears. Tapping a row toggles that speaker in the view
 * model's selected filters. Appearing and disappearing events are forwarded to the view model.
 */
using ApiSDK;
using ApiSDK.MyLibrary;
using NorveLix.Resources;
using NorveLix.Utils;
using NorveLix.ViewModels.Library.FilterandSort;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Filter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpeakerFIlterPageDetail : ContentPage
    {
        private SpeakerFIlterPageDetailViewModel ViewModel = new SpeakerFIlterPageDetailViewModel();
        public SpeakerFIlterPageDetail()
        {
            InitializeComponent();

            this.BindingContext = ViewModel;

            SearchBar.TextChanged += (sender, e) =>
            {
                var searchText = e.NewTextValue;
                // Only null or empty text is forwarded here, so clearing the bar resets the
                // search; this handler does not push non-empty text.
                if (searchText == null || searchText.Length == 0)
                {
                    ViewModel.SearchText = searchText;
                    ViewModel.SearchTextChanged(searchText);
                }
            };
            listView.ItemAppearing += async (sender, e) =>
            {
                // No page is fetched while a load is running, while the list is empty, or when the
                // row count equals the first row's TotalCount. For example, with 40 of 40 speakers
                // loaded, paging stops.
                if (ViewModel.isLoading
                || ViewModel.DetailModel.Count == 0
                    || ViewModel.DetailModel.Count == ViewModel.DetailModel.FirstOrDefault().TotalCount) return;
                // Only the last row appearing starts a fetch, using the current search text and
                // page number.
                if (e.ItemData == ViewModel.DetailModel[ViewModel.DetailModel.Count - 1])
                {
                    await Utility.ShowLoadingPage();
                    ViewModel.FetchSpeakers(ViewModel.SearchText, async (a) =>
                    {
                        // A non-null callback value carries an error message; the loading page is
                        // hidden in both cases.
                        if (a != null)
                            await Application.Current.MainPage.DisplayAlert("Alert", a.ErrorMsg, "OK");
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
            // The view model is notified before the base page handles disappearing.
            ViewModel.OnDisappearing();
            base.OnDisappearing();
        }

        private async void listView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                var model = (SpeakerDetail)e.ItemData;
                model.IsSelected = !model.IsSelected;
                var index = ViewModel.DetailModel.IndexOf(model);
                var list = ViewModel.DetailModel;
                list[index] = model;

                // A selection matches on the speaker id as a string. A match is removed; otherwise
                // a Speaker filter holding the id and GUID is added, creating the collection first
                // if it is null.
                var sf = ViewModel.SelectedItems?.Where(a => a.ItemId == model.SpeakerId.ToString()).FirstOrDefault();
                if (sf != null)
                {
                    ViewModel.SelectedItems.Remove(sf);
                }
                else
                {
                    if (ViewModel.SelectedItems == null)
                        ViewModel.SelectedItems = new System.Collections.ObjectModel.ObservableCollection<SearchFilter>();
                    ViewModel.SelectedItems.Add(new SearchFilter()
                    {
                        FilterType = SearchFields.Speaker,
                        ItemId = model.SpeakerId.ToString(),
                        Value = model.SpeakerGuid.ToString()
                    });
                }

                ViewModel.DetailModel = list;

            }
            catch (Exception ex)
            {
                // Any failure shows a short generic alert and is logged to analytics.
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                ex.AnalyticsLogError("Error while tapping on list item on Speaker Filter Page Detail");
            }
        }
    }
}
