/*
 * Backs a preferences screen where each row's command sends Shell navigation to a named route and
 * GoBackCommand returns one page with animation. At construction it also starts a feature-flag
 * lookup whose result lands in IsNotificationEnabled. That setter raises a property change, so the
 * bound view updates once the lookup finishes, which can be after the view has already bound.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorveLix.Services;
using System.Threading.Tasks;
using NorveLix.Utils;
using NorveLix.Resources;

namespace NorveLix.ViewModels
{
    public class PreferencesViewModel : BaseViewModel
    {
        bool isNotificationEnabled;
        public ICommand GoBackCommand { get; protected set; }
        public PreferencesViewModel()
        {
            // Not awaited, because a constructor cannot await; until the lookup completes,
            // IsNotificationEnabled keeps its default of false.
            EnablePushNotification();
            // Every command here ignores its parameter; the object argument only fits the
            // Command<object> signature.
            MyInterests_Clicked = new Command<object>(async (obj) =>  await SetInterests(obj));
            AutoPlay_Clicked = new Command<object>(async (obj) => await SetAutoPlay(obj));
            Notifications_Clicked = new Command<object>(async (obj) => await SetNotifications(obj));
            AutoArchive_Clicked = new Command<object>(async (obj) => await SetAutoArchive(obj));
            Tracker_Clicked = new Command<object>(async (obj) => await ClickCreditTracker(obj));
            Volume_Clicked = new Command<object>(async (obj) => await ClickCDVolume(obj));
            CDTestingPage_Clicked = new Command<object>(async (obj) => await CDTestingIssuePage(obj));
            // ".." is a Shell relative route for the previous page, and true animates the
            // transition.
            GoBackCommand = new Command(async (object parameter) => await Shell.Current.GoToAsync("..", true));
        }

        private async void EnablePushNotification()
        {
            // Only a result equal to true turns notifications on; anything else sets false.
            if (await FeaturesManager.Instance.IsFeatureEnabled(AppFeatureConstants.IsPushNotificationEnabled) == true)
            {

                IsNotificationEnabled = true;
            }
            else
            {
                IsNotificationEnabled = false;
            }
        }
        public bool IsNotificationEnabled
        {
            get => isNotificationEnabled;
            set
            {
                isNotificationEnabled = value;
                // Raised on every set, even when the new value equals the old one.
                this.OnPropertyChanged("IsNotificationEnabled");
            }
        }

        /// <summary>
        /// Route names must match routes registered with Shell, since an unregistered name makes
        /// GoToAsync fail.
        /// </summary>
        private async Task SetAutoArchive(object obj) => await Shell.Current.GoToAsync("AutoArchivingPage");
        private async Task SetInterests(object obj) => await Shell.Current.GoToAsync("MyInterestsPage");
        public Command SetCDTestingIssuePage { get;  }
        public Command MyInterests_Clicked { get;  }
        public Command AutoPlay_Clicked { get;  }
        public Command Notifications_Clicked { get;  }
        public Command AutoArchive_Clicked { get; }
        public Command Tracker_Clicked { get; }
        public Command Volume_Clicked { get; }
        public Command CDTestingPage_Clicked { get; }
        private async Task SetAutoPlay(object obj) => await Shell.Current.GoToAsync("AutoplayPage");
        private async Task SetNotifications(object obj) => await Shell.Current.GoToAsync("PushNotificationsPage");
        // A volume's page needs the volume, so the row opens the volumes to pick one from.
        private async Task ClickCDVolume(object obj) => await Shell.Current.GoToAsync("CDTestingPage");
        private async Task ClickCreditTracker(object obj) => await Shell.Current.GoToAsync("TrackerPreferencesPage");
        private async Task CDTestingIssuePage(object obj) => await Shell.Current.GoToAsync("CDTestingVolumePage");
    };
}
