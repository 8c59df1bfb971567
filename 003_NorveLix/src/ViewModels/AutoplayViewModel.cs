/*
 * Reads the autoplay preference from the mobile API into a bindable flag and mirrors it into local
 * Preferences as "1" or "0". Saving sends the chosen value to the API. On success it updates both
 * the flag and the local copy, confirms, and navigates back. On failure it sets the flag to the
 * opposite of the value it tried to save, so the toggle moves back.
 */
using NorveLix.Resources;
using NorveLix.Interfaces;
using NorveLix.Services;
using NorveLix.Utils;
using Refit;
using System;
using System.Net.Http;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;

namespace NorveLix.ViewModels
{
    public class AutoplayViewModel : BaseViewModel
    {
        //Auto Play variables
        private bool autoPlay;
        //In Secs
        private int shortAlertDelay = 2;

        public ICommand GoBackCommand { get; protected set; }

        //For Button Gray Transition
        private bool _saveEnabled = false;

        /// <summary>
        /// The load is async void, so the constructor returns before the stored preference arrives.
        /// </summary>
        public AutoplayViewModel()
        {
            setUpAutoPlayPreference();
            GoBackCommand = new Command(async (parameter) =>
            {
                await Shell.Current.GoToAsync("..", true);
            });           
        }

        public bool AutoPlay
        {
            get
            {
                return autoPlay;
            }
            set
            {
                autoPlay = value;
                OnPropertyChanged("AutoPlay");
            }
        }
        /// <summary>
        /// Nothing in this class changes this value after its initial false.
        /// </summary>
        public bool SaveEnabled
        {
            get
            {
                return _saveEnabled;
            }
            set
            {
                _saveEnabled = value;
                OnPropertyChanged("SaveEnabled");
            }
        }

        /// <summary>
        /// On success, the API value drives both the bound toggle and the locally stored "1"/"0"
        /// copy. On failure, the toggle is set to false and the stored copy is left unchanged.
        /// </summary>
        private async void setUpAutoPlayPreference()
        {
            try
            {
                await Utility.ShowLoadingPage();
                var result = await _mobileApi.GetAutoPlayPreference();
                AutoPlay = result;
                if (result)
                {
                    Preferences.Set(Constants.kAutoPlayPreference, "1");
                }
                else
                {
                    Preferences.Set(Constants.kAutoPlayPreference, "0");
                }
                await Utility.HideLoadingPage();

            }
            catch (Exception ex)
            {
                await Utility.HideLoadingPage();
                AutoPlay = false;
                ex.AnalyticsLogError("Error while setting up auto-play preferences.");
            }
        }

        public delegate void AutoPlayPreferenceCallback(bool success, bool preference);

        /// <summary>
        /// The preference argument is the value the user picked. It is written to AutoPlay and
        /// local Preferences only after the API reports success.
        /// </summary>
        public async void saveAutoPlayPreference(bool preference)
        {
            try
            {
                IsBusy = true;
                await Utility.ShowLoadingPage();
                var profileInfo = await _mobileApi.SetAutoPlayPreference(preference);
                // IsBusy is cleared as soon as the call returns, before the status is checked. The
                // catch block clears it again for the exception path.
                IsBusy = false;
                if (profileInfo.IsSuccessStatusCode)
                {
                    AutoPlay = preference;
                    if (preference)
                    {
                        Preferences.Set(Constants.kAutoPlayPreference, "1");
                    }
                    else
                    {
                        Preferences.Set(Constants.kAutoPlayPreference, "0");
                    }
                    await Utility.HideLoadingPage();
                    Analytics.TrackEvent("Profile_Preferences_AutoPlay");
                    await Utility.ShortAlert("Autoplay preference saved successfully", shortAlertDelay);
                    // On iOS, waits the alert's 2 seconds (2000 ms) before navigating back.
                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        await Task.Delay(shortAlertDelay * 1000);
                    }
                    await Shell.Current.GoToAsync("..", true);
                }
                else
                {
                    await Utility.HideLoadingPage();
                    // Reverts the toggle: if the user switched autoplay on and the save failed,
                    // AutoPlay becomes false.
                    AutoPlay = !preference;
                    DependencyService.Get<IMessage>().ShortAlert("Failed to save autoplay preference");
                }
            }
            catch (Exception ex)
            {
                AutoPlay = !preference;
                IsBusy = false;
                await Utility.HideLoadingPage();
                DependencyService.Get<IMessage>().ShortAlert("Failed to save autoplay preference");
                ex.AnalyticsLogError("Error while saving up auto-play preferences.");
            }
        }
    }
}
