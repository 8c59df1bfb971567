/*
 * Builds the list of search topics shown on the search landing page. When `IsBelneLioApp` is true,
 * the list starts with a fixed "State Requirements" entry. Specialty names fetched from the API
 * are then appended as further topics. A loading page covers the fetch and is hidden on both
 * success and failure.
 */
using ApiSDK;
using ApiSDK.DiscoverabilitySearch;
using NorveLix.Models;
using NorveLix.Resources;
using NorveLix.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorveLix.ViewModels.Search
{
    public class SearchPageTopicsViewModel : BaseViewModel
    {
        private ObservableCollection<SearchTopic> searchTopics = new ObservableCollection<SearchTopic>();
        /// <summary>
        /// The setter raises no change notification, so replacing the collection after binding
        /// won't refresh the view. Only additions reach the view, through the collection's own
        /// events.
        /// </summary>
        public ObservableCollection<SearchTopic> SearchTopics { get => searchTopics; set => searchTopics = value; }

        public SearchPageTopicsViewModel()
        {

            SearchTopic searchTopic = new SearchTopic();

            searchTopic.TopicName = "State Requirements";
            // For other apps, the initially created empty collection is kept, and `searchTopic` is
            // unused.
            if (AppManager.Instance.IsBelneLioApp)
            {
                searchTopics =  new ObservableCollection<SearchTopic>()
                {
                    searchTopic,
                };
            }
            
            // The `async void` method runs synchronously up to its first await. The collection
            // chosen above is therefore already in place before any specialties are appended.
            setUpSpecialityView();
        }

        //Method to set up Speciality topics
        async void setUpSpecialityView()
        {
            try
            {
                await Utility.ShowLoadingPage();

                List<SearchSpecialty> speciality = await _mobileApi.GetSearchSpecialities(AppManager.Instance.AppName);

                // A null or empty result shows an alert and adds no topics. The loading page is
                // still hidden afterwards.
                if (speciality == null || speciality.Count == 0)
                {
                    await Utility.ShortAlert("No Specialities found.");
                }
                else
                {

                    for (int i = 0; i < speciality.Count; i++)
                    {

                        SearchSpecialty searchSpeciality = speciality[i];
                        SearchTopic searchTopic = new SearchTopic();

                        // Only the specialty name is carried into each topic, so later selection
                        // works by name alone.
                        searchTopic.TopicName = searchSpeciality.name;
                        searchTopics.Add(searchTopic);
                        

                    }

                }


                await Utility.HideLoadingPage();
            }
            catch (Exception exp)
            {
                await Utility.HideLoadingPage();
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                exp.AnalyticsLogError("Error while fetching Discoverability Search specialty");
            }

        }
    }
}
