/*
 * Shows and saves the user's credit tracker default time period. The profile is loaded from
 * _mobileApi into CustomerProfile, and a fixed list of three options is offered. The constructor
 * starts LoadPreferencesData without awaiting it, so the profile and the selection arrive after
 * construction. SaveChanges later reads CustomerProfile to decide which properties to report as
 * changed. GoBackCommand returns to the previous Shell page.
 */
using ApiSDK;
using NorveLix.Interfaces;
using NorveLix.Utils;
using Microsoft.AppCenter.Analytics;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace NorveLix.ViewModels
{
    public class PreferencesTrackerViewModel : BaseViewModel
    {
        #region Fields
        private ObservableCollection<string> preferenceDateRangeList;
        #endregion
        #region Properites
        /// <summary>
        /// Assigned by LoadPreferencesData and stays null if loading fails. SaveChanges
        /// dereferences it, so a null profile lands in its catch block.
        /// </summary>
        public Profile CustomerProfile;
        public ObservableCollection<string> PreferencesDateRangeList
        {
            get { return preferenceDateRangeList; }
            set
            {
                preferenceDateRangeList = value;
                OnPropertyChanged("PreferencesDateRangeList");
            }
        }

        string selectedCmeDateRange;
        string prefSelectedDateRange;
        public string PrefSelectedDateRange
        {
            get
            {
                return prefSelectedDateRange;
            }
            set
            {
                prefSelectedDateRange = value;
                OnPropertyChanged("PrefSelectedDateRange");
            }
        }

        public string SelectedCmeDateRange
        {
            get
            {
                return selectedCmeDateRange;
            }
            set
            {
                // Notifies only on a real change, unlike PrefSelectedDateRange, which notifies on
                // every set.
                if (selectedCmeDateRange != value)
                {
                    selectedCmeDateRange = value;
                    OnPropertyChanged("SelectedCmeDateRange");
                }
            }
        }

        #endregion
        #region Command properties
        public System.Windows.Input.ICommand GoBackCommand { get; protected set; }
        #endregion
        #region Constructor
        public PreferencesTrackerViewModel()
        {
            // LoadPreferencesData is async void, so the constructor resumes at its first await and
            // assigns the command before loading finishes.
            LoadPreferencesData();
            GoBackCommand = new Command(async (parameter) =>
            {
                await Shell.Current.GoToAsync("..");
            });
        }
        #endregion

        #region Implementation

        public async void LoadPreferencesData()
        {
            await Utility.ShowLoadingPage();
            try
            {
                CustomerProfile = await GetProfileInfo();
            }
            catch (Exception ex)
            {
                // A failed profile load is only logged; the option list is still filled, and the
                // placeholder is selected because CustomerProfile is null.
                ex.AnalyticsLogError("Error while loading the credit tracker preferences from content preferences page.");
            }

            PreferencesDateRangeList = new ObservableCollection<string>() { "Select an option", "Reporting Cycle", "This Year" };
            //Get the Selected option if any
            var selectedCreditAlert = CustomerProfile?.CreditTrackerDefaultTimePeriod;
            // A null or empty stored value selects the first entry, "Select an option"; any other
            // stored string is used as is, even if it is not in the list.
            if (string.IsNullOrEmpty(selectedCreditAlert))
            {
                PrefSelectedDateRange = PreferencesDateRangeList.FirstOrDefault();
            }
            else
            {
                PrefSelectedDateRange = selectedCreditAlert;
            }

            await Utility.HideLoadingPage();
        }

        public async void SaveChanges(string changedDate)
        {
            try
            {
                await Utility.ShowLoadingPage();
                UpdateProfileRequest profileRequest = new UpdateProfileRequest();
                List<string> updatedProperties = new List<string>();

                var currentSavedPreference = CustomerProfile.CreditTrackerDefaultTimePeriod;
                // The property name is listed only when the saved value is neither the placeholder
                // nor the new value. For example, saved "This Year" and new "Reporting Cycle"
                // lists it, while saved "This Year" and new "This Year" sends an empty list.
                if (currentSavedPreference != PreferencesDateRangeList.First()
                    && currentSavedPreference != changedDate)
                {
                    updatedProperties.Add("CreditTrackerDefaultTimePeriod");
                }

                // The new value is always sent, whether or not the name was listed above.
                profileRequest.CreditTrackerDefaultTimePeriod = changedDate;
                profileRequest.PropertyChangedList = updatedProperties.ToArray();

                // IsBusy is set around the API call and is reset in the catch too, so a thrown
                // save does not leave it stuck at true.
                IsBusy = true;
                var result = await _mobileApi.SaveProfileInformation(profileRequest);
                IsBusy = false;
                await Utility.HideLoadingPage();
                // Success is judged by the HTTP status code; only success records the analytics
                // event.
                if (result.IsSuccessStatusCode)
                {
                    DependencyService.Get<IMessage>().ShortAlert("Credit Tracker preference saved successfully");
                    Analytics.TrackEvent("Profile_Preferences_Tracker");
                    return;
                }
                else
                {
                    DependencyService.Get<IMessage>().ShortAlert("Failed to save Credit Tracker preference");
                    return;
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while saving the credit tracker preferences from content preferences page.");
                IsBusy = false;
                await Utility.HideLoadingPage();
                DependencyService.Get<IMessage>().ShortAlert("Failed to save Credit Tracker preference");
                return;
            }
        }

        public async System.Threading.Tasks.Task<Profile> GetProfileInfo()
        {
            return await _mobileApi.GetProfile();
        }
        #endregion
    }
}
