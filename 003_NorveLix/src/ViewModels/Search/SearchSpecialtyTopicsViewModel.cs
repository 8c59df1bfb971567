/*
 * Loads the topics for one specialty into a bindable collection, starting as soon as the view
 * model is constructed. Because the load is `async void`, the constructor returns before any
 * topics arrive. Items are appended one at a time, so each addition raises its own collection
 * event. A loading page is shown for the duration of the fetch and is hidden whether the fetch
 * succeeds or fails.
 */
using ApiSDK;
using ApiSDK.DiscoverabilitySearch;
using NorveLix.Resources;
using NorveLix.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorveLix.ViewModels.Search
{
    public class SearchSpecialtyTopicsViewModel : BaseViewModel
    {
        private ObservableCollection<SearchSpecialtyTopic> specialtyTopics = new ObservableCollection<SearchSpecialtyTopic>();
        public ObservableCollection<SearchSpecialtyTopic> SpecialtyTopics { get => specialtyTopics; set => specialtyTopics = value; }
        private string specialty;
        public string Specialty { get => specialty; set => specialty = value; }

        /// <summary>
        /// The specialty argument is passed straight to the fetch. The `Specialty` property is not
        /// assigned here.
        /// </summary>
        public SearchSpecialtyTopicsViewModel(string specialty)
        {
            fetchSpecialtyTopics(specialty);
        }


        //Method to set up Speciality topics
        public async void fetchSpecialtyTopics(string specialty)
        {
            try
            {
                await Utility.ShowLoadingPage();

                List<SearchSpecialtyTopic> topicCollection = await _mobileApi.GetSearchTopics(specialty);

                // Null and empty results are handled the same way: an alert is shown, the
                // collection is left unchanged, and the loading page is still hidden.
                if (topicCollection == null || topicCollection.Count == 0)
                {
                    await Utility.ShortAlert("No items found.");
                }
                else
                {

                    for (int i = 0; i < topicCollection.Count; i++)
                    {

                        SearchSpecialtyTopic searchTopic = topicCollection[i];
                        specialtyTopics.Add(searchTopic);
                        
                    }


                }

                await Utility.HideLoadingPage();
            }
            catch (Exception exp)
            {
                await Utility.HideLoadingPage();
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                exp.AnalyticsLogError("Error while fetching Discoverability Search specialty topics");
            }

        }
    }
}
