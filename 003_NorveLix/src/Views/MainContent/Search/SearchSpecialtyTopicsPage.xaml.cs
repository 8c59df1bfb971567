/*
 * Shows the topics of one specialty and, when a topic is tapped, fetches its subtopics, turns each
 * into a search filter and opens search results for that topic. The subtopic filters travel as
 * JSON, either set on a pushed SearchResultPage when a playlist is being filled, or URL-encoded
 * into a Shell route otherwise. A loading page covers the fetch, and any failure hides it and
 * shows a short alert.
 */
namespace NorveLix.Views.MainContent.Search
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using ApiSDK.DiscoverabilitySearch;
    using ApiSDK.MyLibrary;
    using NorveLix.Resources;
    using NorveLix.Utils;
    using NorveLix.ViewModels.Search;
    using Microsoft.AppCenter.Analytics;
    using Newtonsoft.Json;
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Xaml;

    public partial class SearchSpecialtyTopicsPage : ContentPage {

        /// <summary>
        /// When greater than zero, a tap pushes a SearchResultPage carrying this ID instead of
        /// navigating by route; zero or a negative value uses the route.
        /// </summary>
        public int playlistIDToAddLectures { get; set; }

        public SearchSpecialtyTopicsPage(string specialty) {
            InitializeComponent();
            headerView.setTitle(specialty);
            headerView.showBackButton();
            BindingContext = new SearchSpecialtyTopicsViewModel(specialty);
        }

        private async void SpecialtyTopicTapped(object sender, global::Syncfusion.ListView.XForms.ItemTappedEventArgs e) {
            try {
                await Utility.ShowLoadingPage();
                ObservableCollection<SearchFilter> TempSearchFilter = new ObservableCollection<SearchFilter>();
                SearchSpecialtyTopicsViewModel viewModel = BindingContext as SearchSpecialtyTopicsViewModel;
                SearchSpecialtyTopic tappedTopic = e.ItemData as SearchSpecialtyTopic;
                // Each subtopic name becomes a filter with the default SearchFields type; a null
                // tapped item or a failed call throws and lands in the catch.
                foreach (SearchSpecialtyTopic subTopic in await viewModel._mobileApi.GetSearchSubTopics(tappedTopic.guid)) {
                    SearchFilter filter = new SearchFilter { FilterType = default(SearchFields) };
                    filter.Value = subTopic.name;
                    TempSearchFilter.Add(filter);
                }
                await Utility.HideLoadingPage();

                if (playlistIDToAddLectures > 0) {
                    SearchSpecialtyTopic topic = e.ItemData as SearchSpecialtyTopic;
                    SearchResultPage resultPage = new SearchResultPage();
                    resultPage.Keyword = topic.name;
                    resultPage.PlaylistIDToAddLectures = playlistIDToAddLectures;
                    // This branch uses the same search type and filter JSON as the route branch
                    // below, but passes them as properties, so no URL encoding is needed.
                    resultPage.SearchType = 3;
                    resultPage.SubTopicSubStateRequirementsArrFilter = JsonConvert.SerializeObject(TempSearchFilter);
                    await Shell.Current.Navigation.PushAsync(resultPage);
                    return;
                }

                SearchSpecialtyTopic searchSpecialtyTopic = e.ItemData as SearchSpecialtyTopic;
                // The keyword and the serialized filter JSON are URL encoded before going into the
                // route query.
                await Shell.Current.GoToAsync(string.Format("SearchResultsPage?keyword={0}&SearchType={1}&SubTopicSubStateRequirementsArrFilter={2}", Uri.EscapeDataString(searchSpecialtyTopic.name ?? ""), 3, Uri.EscapeDataString(JsonConvert.SerializeObject(TempSearchFilter))));
                // Tracked only on the route path, since the playlist branch returns before
                // reaching this line.
                Analytics.TrackEvent("Search_Discover_Topics", new Dictionary<string, string> { { "Specialty_Topic", searchSpecialtyTopic.name ?? "" } });
            }
            catch (Exception) {
                // Hiding here covers failures raised while the loading page is still shown.
                await Utility.HideLoadingPage();
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
            }
        }
    }
}
