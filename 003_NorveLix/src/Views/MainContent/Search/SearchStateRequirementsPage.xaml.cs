/*
 * A Xamarin.Forms page listing state requirements, where tapping one fetches its subtopics and
 * opens search results filtered by them. Each subtopic name becomes a subtopic filter, and the
 * whole filter collection is passed on as a JSON string. When playlistIDToAddLectures is positive,
 * a results page carrying that ID is pushed directly; otherwise a Shell route is used and an
 * analytics event is logged. A loading overlay covers the fetch and is hidden on both the success
 * and the error path.
 */
using ApiSDK;
using ApiSDK.DiscoverabilitySearch;
using ApiSDK.MyLibrary;
using NorveLix.Resources;
using NorveLix.Utils;
using NorveLix.ViewModels.Search;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchStateRequirementsPage : ContentPage
    {
        /// <summary>
        /// Positive values select the direct-push path that carries the playlist ID; zero or less
        /// uses the Shell route.
        /// </summary>
        public int playlistIDToAddLectures { get; set; }
        public SearchStateRequirementsPage()
        {
            InitializeComponent();
            headerView.setTitle("State Requirements");
            headerView.showBackButton();
        }
        private async void StateRequirementTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                // Any exception from the fetch or the navigation lands in the catch, which also
                // hides this overlay.
                await Utility.ShowLoadingPage();
                var StateRequirements = e.ItemData as SearchStateRequirements;
                ObservableCollection<SearchFilter> TempSearchFilter = new ObservableCollection<SearchFilter>();
                var subTopicList = await StateRequirementsViewModel._mobileApi.GetStateRequirementSearchSubTopics(StateRequirements.guid);
                // An empty subtopic list still navigates, with the filter serialized as "[]".
                foreach (var item in subTopicList)
                {
                    SearchFilter _filter = new SearchFilter();
                    _filter.FilterType = SearchFields.SusbtopicsInsearch;
                    _filter.Value = item.name;
                    TempSearchFilter.Add(_filter);
                }
                await Utility.HideLoadingPage();
                // The overlay is already hidden here, so both branches navigate without it.
                if (playlistIDToAddLectures > 0)
                {
                    var sr = e.ItemData as SearchStateRequirements;
                    SearchResultPage searchResultPage = new SearchResultPage();
                    searchResultPage.Keyword = sr.name;
                    searchResultPage.PlaylistIDToAddLectures = playlistIDToAddLectures;
                    searchResultPage.SearchType = (int)SearchType.State_Requirements;
                    searchResultPage.SubTopicSubStateRequirementsArrFilter = Newtonsoft.Json.JsonConvert.SerializeObject(TempSearchFilter);
                    await Shell.Current.Navigation.PushAsync(searchResultPage);
                }
                else
                {
                    var StateRequirementss = e.ItemData as SearchStateRequirements;
                    // The name and JSON are escaped before going into the route, so characters such
                    // as '&' or '=' in them do not split the query.
                    await Shell.Current.GoToAsync($"SearchResultsPage?keyword={Uri.EscapeDataString(StateRequirementss.name ?? "")}&SearchType={(int)SearchType.State_Requirements}&SubTopicSubStateRequirementsArrFilter={Uri.EscapeDataString(Newtonsoft.Json.JsonConvert.SerializeObject(TempSearchFilter))}");

                    //Analytics
                    var dicData = new Dictionary<string, string>();
                    // A null name is logged as an empty string, matching what the route receives.
                    dicData.Add("State_requirememnts", StateRequirementss.name ?? "");
                    Analytics.TrackEvent("Search_Discover_Topics", dicData);
                }

            }
            catch (Exception ex)
            {
                // Only a generic alert is shown; the exception itself goes unused.
                await Utility.HideLoadingPage();
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
            }
        }
    }
}
