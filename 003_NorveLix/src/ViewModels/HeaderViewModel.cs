/*
 * Supplies the header bar's data and actions: free-trial status, credit score and a one-time
 * trial-expiry email, each obtained through an API call whose failure is logged to analytics and
 * turned into a null result or a no-op. The profile and tracker commands open the account details
 * page or switch the main shell tab. GetIsLcpFreeTrial fills FreeTrialExpired and redirectUrl,
 * which keep their previous values until it has run for a free-trial user.
 */
using NorveLix;
using NorveLix.Views.MainContent.Profile;
using NorveLix.Services;
using NorveLix.Utils;
using ApiSDK;
using System;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Microsoft.AppCenter.Analytics;
using System.Net.Http;

namespace NorveLix.ViewModels
{
    public class HeaderViewModel : BaseViewModel
    {

        #region Properties
        /// <summary>
        /// Set only by GetIsLcpFreeTrial, and only for a free-trial user; false until then.
        /// </summary>
        public bool FreeTrialExpired;
        string _backgroundColor;
        /// <summary>
        /// Purchase URL from the last free-trial response; empty until one arrives.
        /// </summary>
        public string redirectUrl = "";

        public async Task<LCPTrialStatusResponse> GetIsLcpFreeTrial()
        {
            try
            {
                var response = await LCPTrialStatus.Instance.GetTrialStatus();
                // For a non-trial user neither field is touched, so values from an earlier call
                // remain.
                if (response.isFreeTrialUser)
                {
                    redirectUrl = response.purchaseUrl;
                    FreeTrialExpired = response.isExpired;
                }
                return response;
            }
            catch (Exception e)
            {
                e.AnalyticsLogError("Error while getting for the LCP Free trial API value.");
                // Null tells the caller the status is unknown; the fields keep their prior values.
                return null;
            }
        }
        public string BackgroundColor
        {
            get
            {
                return _backgroundColor;
            }
            set
            {
                _backgroundColor = value;
                OnPropertyChanged(nameof(BackgroundColor));
            }
        }
        public Command btn_Profile_Clicked { get; }
        public Command btn_Tracker_Clicked { get; }
        public Command ExecutePurchase { get; }
        #endregion

        private async Task ClickProfile(object obj)
        {
            await Shell.Current.GoToAsync(nameof(AccountDetailsPage));
        }
        
        private void ClickTracker(object obj)
        {
            // Throws InvalidCastException if the main page is not an AppShell, so this relies on
            // the shell being the application's root page.
            AppShell appshell = (AppShell)Application.Current.MainPage;
            appshell.switchMainTabTo(MainTabBarType.TrackerTab);
        }

        public HeaderViewModel()
        {
            btn_Profile_Clicked = new Command(async (obj) => await ClickProfile(obj));
            btn_Tracker_Clicked = new Command((obj) => ClickTracker(obj));
        }

        #region CreditMethods

        public async Task<decimal?> GetCreditScore()
        {
            try
            {
                // The app name from AppManager selects which credits are fetched; the null from
                // the catch below means the score could not be loaded.
                return await _mobileApi.AllCredits(AppManager.Instance.AppName);
            }
            catch(Exception e)
            {
                e.AnalyticsLogError("Error while getting credit score API value.");
                return null;
            }
        }
        #endregion
        #region FreeTrialExpireEmail
        /// <summary>
        /// As an async void method, callers cannot await its completion; every exception inside the
        /// try is caught and logged here.
        /// </summary>
        public async void SendFreeTrialExpireMail()
        {
            // Two persisted flags gate the send: the sent flag makes it one-time across launches,
            // and the in-progress flag stops a second call from starting while one is pending.
            Boolean isFreeTrialAlreadySent = Preferences.Get(Constants.FreeTrialExpireEmail, false);
            Boolean isFreeTrialEmailInProgress = Preferences.Get(Constants.FreeTrialExpireEmailInProgress, false);
            if (!isFreeTrialAlreadySent && !isFreeTrialEmailInProgress)
            {
                try
                {
                    Preferences.Set(Constants.FreeTrialExpireEmailInProgress, true);
                    var response = await _mobileApi.SendLCPTrialExpirationEmail();
                    // The sent flag is set only on a success status, so a failed HTTP response
                    // leaves it false and a later call retries.
                    if (response.IsSuccessStatusCode == true)
                    {
                        Preferences.Set(Constants.FreeTrialExpireEmail, true);
                        Analytics.TrackEvent("Free_Trial_Expiry_Email_Sent");
                    }
                    Preferences.Set(Constants.FreeTrialExpireEmailInProgress, false);

                }
                catch (Exception e)
                {
                    // Cleared on failure too; otherwise the in-progress flag would stay true in
                    // preferences and block every future attempt.
                    Preferences.Set(Constants.FreeTrialExpireEmailInProgress, false);
                    e.AnalyticsLogError("Error while sending LCP Free trial expire email.");
                }
            }
        }
        #endregion
    }
}
