using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ApiSDK.Login;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorveLix.ViewModels
{
    /// <summary>
    /// Page model of the push notification preferences: which notifications the member wants and
    /// at what time, kept on the phone and sent to the server on Save.
    /// </summary>
    public class PushNotificationsViewModel : BaseViewModel
    {
        private const string NotifyNewContentKey = "PushNotifications_NotifyNewContent";
        private const string NotifyYearCreditsKey = "PushNotifications_NotifyYearCredits";
        private const string NotificationTimeKey = "PushNotifications_Time";

        private bool _notifyNewContent;
        private bool _notifyYearCredits;
        private bool _isScheduleEnabled;
        private bool _isSaveEnable;
        private string _selectedTimeRange;

        /// <summary>
        /// Goes back one page.
        /// </summary>
        public ICommand GoBackCommand { get; }

        /// <summary>
        /// The times offered, one per hour.
        /// </summary>
        public List<string> TimeRange { get; } = Enumerable.Range(0, 24).Select(h => DateTime.Today.AddHours(h).ToString("h:mm tt")).ToList();

        /// <summary>
        /// Whether new-content notifications are wanted.
        /// </summary>
        public bool NotifyNewContent
        {
            get => _notifyNewContent;
            set { _notifyNewContent = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Whether year-credit notifications are wanted.
        /// </summary>
        public bool NotifyYearCredits
        {
            get => _notifyYearCredits;
            set { _notifyYearCredits = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Whether the time can be chosen (some notification is wanted).
        /// </summary>
        public bool IsScheduleEnabled
        {
            get => _isScheduleEnabled;
            set { _isScheduleEnabled = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Whether Save is enabled.
        /// </summary>
        public bool IsSaveEnable
        {
            get => _isSaveEnable;
            set { _isSaveEnable = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The time chosen.
        /// </summary>
        public string SelectedTimeRange
        {
            get => _selectedTimeRange;
            set
            {
                if (_selectedTimeRange != null && _selectedTimeRange != value)
                {
                    IsSaveEnable = true;
                }
                _selectedTimeRange = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Shows the preferences last saved.
        /// </summary>
        public PushNotificationsViewModel()
        {
            GoBackCommand = new Command(async () => await Shell.Current.GoToAsync(".."));
            NotifyNewContent = Preferences.Get(NotifyNewContentKey, false);
            NotifyYearCredits = Preferences.Get(NotifyYearCreditsKey, false);
            SelectedTimeRange = Preferences.Get(NotificationTimeKey, Constants.notificationTime ?? TimeRange[9]);
        }

        /// <summary>
        /// Sends the preferences to the server; on success keeps them and goes back.
        /// </summary>
        public async void SaveNotificationPreference()
        {
            try
            {
                await Utility.ShowLoadingPage();
                var request = new NotificationScheduleRequest
                {
                    NotifyNewContent = NotifyNewContent,
                    NotifyYearCredits = NotifyYearCredits,
                    Time = SelectedTimeRange,
                    TimeZone = TimeZoneInfo.Local.Id
                };
                var response = await _mobileApi.UpdateNotificationSchedule(request);
                await Utility.HideLoadingPage();
                if (response.IsSuccessStatusCode)
                {
                    Preferences.Set(NotifyNewContentKey, NotifyNewContent);
                    Preferences.Set(NotifyYearCreditsKey, NotifyYearCredits);
                    Preferences.Set(NotificationTimeKey, SelectedTimeRange);
                    Constants.notificationTime = SelectedTimeRange;
                    IsSaveEnable = false;
                    await Utility.ShortAlert(AppResource.SystemSavedSuccessfully);
                    await Shell.Current.GoToAsync("..");
                }
                else
                {
                    await Utility.ShortAlert(AppResource.SystemSomethingWrongMessage);
                }
            }
            catch (Exception ex)
            {
                await Utility.HideLoadingPage();
                ex.AnalyticsLogError(Constants.kErrorNotificationPrefrences);
            }
        }
    }
}
