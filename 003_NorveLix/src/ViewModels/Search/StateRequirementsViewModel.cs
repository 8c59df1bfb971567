/*
 * Fetches the list of state requirements as soon as it is constructed and appends each item to a
 * bindable collection. The fetch takes no arguments, so the same list is requested every time. A
 * loading page is shown for the duration of the fetch. A null or empty result shows a "No items
 * found." alert, and any exception shows a generic alert and is logged.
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
    public class StateRequirementsViewModel: BaseViewModel
    {
        private ObservableCollection<SearchStateRequirements> stateRequirements = new ObservableCollection<SearchStateRequirements>();
        /// <summary>
        /// Replacing the collection raises a change notification. Items added by the fetch reach
        /// the view through the collection's own events instead.
        /// </summary>
        public ObservableCollection<SearchStateRequirements> StateRequirements { get => stateRequirements;
            set
            {
                stateRequirements = value;
                OnPropertyChanged("StateRequirements");
            } }

        public StateRequirementsViewModel()
        {
            fetchStateRequirements();
        }


        //Method to fetch state requirements
        public async void fetchStateRequirements()
        {
            try
            {
                await Utility.ShowLoadingPage();

                List<SearchStateRequirements> stateRequirementsCollection = await _mobileApi.GetStateRequirements();

                if (stateRequirementsCollection == null || stateRequirementsCollection.Count == 0)
                {
                    await Utility.ShortAlert("No items found.");
                }
                else
                {

                    for (int i = 0; i < stateRequirementsCollection.Count; i++)
                    {

                        SearchStateRequirements stateRequirement = stateRequirementsCollection[i];
                        stateRequirements.Add(stateRequirement);
                        
                    }


                }
                await Utility.HideLoadingPage();

            }
            catch (Exception exp)
            {
                // The loading page is hidden before the alert appears, so the alert is not covered
                // by the loading page.
                await Utility.HideLoadingPage();
                await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                exp.AnalyticsLogError("Error while fetching Discoverability Search state requirements");
            }
        }

    }
}
