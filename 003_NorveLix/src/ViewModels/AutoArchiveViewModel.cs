/*
 * Loads the customer's three auto-archive settings from the profile into bindable properties, lets
 * the page edit them, and saves them back. Saving is a profile update followed by an auto-archive
 * call on the mobile API. The constructor fills the twelve-entry month list before loading,
 * because the load matches the saved month against that list. IsSaveEnable is set to true by the
 * month picker and reset to false by the load and by a successful save. Both load and save show
 * the loading page around their work and log any exception to analytics instead of rethrowing.
 */
using ApiSDK;
using NorveLix.Interfaces;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Utils;
using Microsoft.AppCenter.Analytics;
using Refit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorveLix.ViewModels
{
    public class AutoArchiveViewModel : BaseViewModel
    {
        /// <summary>
        /// Set to true only by the load, and only when the month-based option is already enabled in
        /// the profile.
        /// </summary>
        private bool isPublicationDateSelected;
        private ObservableCollection<string> publicationDates = new ObservableCollection<string>();
        /// <summary>
        /// Holds the full picker label such as "3 Months Old"; selectedMonth keeps only its leading
        /// number.
        /// </summary>
        private string selectedMonthRange;
        //In Secs
        private int shortAlertDelay = 2;
        public ICommand GoBackCommand { get; protected set; }
        public Profile CustomerProfile;
        private bool autoArchivePostTest;
        private bool autoArchiveNoCredits;
        private bool autoArchiveLectureXMonthOldEnabled;
        /// <summary>
        /// Derived from the label by SetSelectedMonth, e.g. "3 Months Old" gives "3". This is a
        /// public field, not a property, so changing it raises no change notification.
        /// </summary>
        public string selectedMonth = "";
        private bool isSaveEnable;


        /// <summary>
        /// SetUpAutoArchivePreference is async void, so the constructor returns before the profile
        /// arrives. The values appear later through the property-change notifications.
        /// </summary>
        public AutoArchiveViewModel()
        {
            PopulateDropDown();
            SetUpAutoArchivePreference();
            GoBackCommand = new Command(async (parameter) =>
            {
                await Shell.Current.GoToAsync("..", true);
            });
        }

        public string SelectedMonthRange
        {
            get { return selectedMonthRange; }
            set
            {
                // The equality guard means picking the entry that is already selected does not
                // enable Save. On a real change, selectedMonth is refreshed before the view is
                // notified.
                if (selectedMonthRange != value)
                {
                    selectedMonthRange = value;
                    IsSaveEnable = true;
                    SetSelectedMonth(selectedMonthRange);
                    OnPropertyChanged("SelectedMonthRange");
                }
            }
        }

        private void SetSelectedMonth(string selectedMonthRange)
        {
            // Takes the text before the first space: "12 Months Old" gives "12". A label with no
            // space is returned whole.
            selectedMonth = selectedMonthRange.Split(' ').First();
        }

        /// <summary>
        /// Like the other two toggles, its setter re-raises the IsSaveEnable notification without
        /// changing that value, so toggling alone does not enable Save.
        /// </summary>
        public bool AutoArchivePostTest
        {
            get => autoArchivePostTest;

            set
            {
                autoArchivePostTest = value;
                OnPropertyChanged("AutoArchivePostTest");
                this.OnPropertyChanged("IsSaveEnable");
            }
        }

        public bool AutoArchiveNoCredits
        {
            get => autoArchiveNoCredits;

            set
            {
                autoArchiveNoCredits = value;
                OnPropertyChanged("AutoArchiveNoCredits");
                this.OnPropertyChanged("IsSaveEnable");
            }
        }
        public bool AutoArchiveLectureXMonthOldEnabled
        {
            get => autoArchiveLectureXMonthOldEnabled;

            set
            {
                autoArchiveLectureXMonthOldEnabled = value;
                OnPropertyChanged("AutoArchiveLectureXMonthOldEnabled");
                this.OnPropertyChanged("IsSaveEnable");
            }
        }

        public bool IsSaveEnable
        {
            get => isSaveEnable;

            set
            {
                isSaveEnable = value;
                OnPropertyChanged("IsSaveEnable");
            }
        }
        /// <summary>
        /// The setter swaps the collection without raising a change notification. PopulateDropDown
        /// also writes the backing field directly.
        /// </summary>
        public ObservableCollection<string> PublicationDates { get => publicationDates; set => publicationDates = value; }
        public bool IsPublicationDateSelected
        {
            get
            {
                return isPublicationDateSelected;
            }

            set
            {
                isPublicationDateSelected = value;
                OnPropertyChanged("IsPublicationDateSelected");
            }
        }

        /// <summary>
        /// Callers cannot await this async void method, and every exception is caught inside it. It
        /// copies the three profile flags into the bindable properties. It touches the month picker
        /// only when the month option is enabled.
        /// </summary>
        public async void SetUpAutoArchivePreference()
        {
            try
            {
                await Utility.ShowLoadingPage();
                CustomerProfile = await ProfileManager.Instance.GetProfileAsync();

                AutoArchiveNoCredits = CustomerProfile.AutoArchiveOnLectureExpire;
                AutoArchivePostTest = CustomerProfile.AutoArchiveOnLecturePass;
                AutoArchiveLectureXMonthOldEnabled = CustomerProfile.AutoArchiveLectureXMonthOldEnabled;
                if (AutoArchiveLectureXMonthOldEnabled == true)
                {
                    IsPublicationDateSelected = true;
                    // Matches the saved month by prefix, so a saved "1" matches "1 Month Old"
                    // first, never "10" to "12 Months Old". With no match the default first entry is used.
                    SelectedMonthRange = publicationDates.FirstOrDefault(p => p.StartsWith(CustomerProfile.AutoArchiveLectureXMonthOld ?? "")) ?? publicationDates.FirstOrDefault();
                    // Assigning SelectedMonthRange just above set IsSaveEnable to true, so it is
                    // reset here. A freshly loaded page therefore starts with Save off.
                    IsSaveEnable = false;
                }

                await Utility.HideLoadingPage();
            }
            catch (Exception ex)
            {
                // The toggles keep whatever values were assigned before the failure.
                CustomerProfile = null;
                await Utility.HideLoadingPage();
                ex.AnalyticsLogError("Error while setting up auto archive preferences.");
            }

        }

        /// <summary>
        /// Writes the month settings into the cached profile, then sends all three settings in one
        /// update request. It then asks the API to apply auto-archiving. Only when both calls
        /// succeed does it confirm, disable Save and navigate back; otherwise the page stays open.
        /// </summary>
        public async void SaveAutoArchivePreference()
        {
            try
            {
                await Utility.ShowLoadingPage();
                CustomerProfile.AutoArchiveLectureXMonthOldEnabled = AutoArchiveLectureXMonthOldEnabled;
                // Re-derives selectedMonth from the current label so the saved number matches what
                // the picker shows.
                SetSelectedMonth(SelectedMonthRange);
                CustomerProfile.AutoArchiveLectureXMonthOld = selectedMonth;

                UpdateProfileRequest updateProfileRequest = new UpdateProfileRequest();
                List<string> propertyChangedList = new List<string>();
                updateProfileRequest.AutoArchiveOnLecturePass = AutoArchivePostTest;
                updateProfileRequest.AutoArchiveOnLectureExpire = AutoArchiveNoCredits;
                updateProfileRequest.AutoArchiveLectureXMonthOldEnabled = AutoArchiveLectureXMonthOldEnabled;

                // When the month option is off, an empty month string is sent. The cached profile
                // still receives selectedMonth.
                if (AutoArchiveLectureXMonthOldEnabled == true)
                {
                    updateProfileRequest.AutoArchiveLectureXMonthOld = selectedMonth;
                }
                else
                {
                    updateProfileRequest.AutoArchiveLectureXMonthOld = "";
                }

                updateProfileRequest.PropertyChangedList = Array.Empty<string>();
                // All four field names are always listed, whether or not the user changed them.
                propertyChangedList.Add("AutoArchiveOnLecturePass");
                propertyChangedList.Add("AutoArchiveOnLectureExpire");
                propertyChangedList.Add("AutoArchiveLectureXMonthOldEnabled");
                propertyChangedList.Add("AutoArchiveLectureXMonthOld");
                updateProfileRequest.PropertyChangedList = propertyChangedList.ToArray();

                IsBusy = true;
                var result = await ProfileManager.Instance.SaveProfileDetails(updateProfileRequest);
                // The auto-archive call runs right after the save without checking its result.
                // Both status codes are checked together afterwards.
                var lectureResult = await _mobileApi.AutoArchiveCustomerLectures();
                IsBusy = false;
                await Utility.HideLoadingPage();
                if (result.IsSuccessStatusCode && lectureResult.IsSuccessStatusCode)
                {
                    await Utility.ShortAlert("Auto archive preference saved successfully", shortAlertDelay);
                    IsSaveEnable = false;
                    Analytics.TrackEvent("Profile_Preferences_Auto-archive");
                    // On iOS, waits for the alert to finish before leaving the page: 2 seconds
                    // times 1000 gives a 2000 ms delay.
                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        await Task.Delay(shortAlertDelay * 1000);
                    }
                    await Shell.Current.GoToAsync("..", true);
                }
                else
                {
                    await Utility.ShortAlert("Failed to save Auto archive preference", shortAlertDelay);
                }

            }
            catch (Exception ex)
            {
                await Utility.HideLoadingPage();
                // The catch path shows its alert through the platform IMessage service rather than
                // Utility.ShortAlert.
                DependencyService.Get<IMessage>().ShortAlert("Failed to save Auto archive preference");
                ex.AnalyticsLogError("Error while saving up auto archive preferences.");
            }
        }

        /// <summary>
        /// Writes the fields directly, so building the list neither enables Save nor raises
        /// notifications. The default selection is the first entry, "1 Month Old".
        /// </summary>
        private void PopulateDropDown()
        {
            publicationDates = new ObservableCollection<string> { "1 Month Old", "2 Months Old", "3 Months Old", "4 Months Old", "5 Months Old",
            "6 Months Old", "7 Months Old", "8 Months Old", "9 Months Old", "10 Months Old", "11 Months Old", "12 Months Old" };
            selectedMonthRange = publicationDates.FirstOrDefault();
        }
    }
}
