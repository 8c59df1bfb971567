/*
 * Backs a change-password screen. ExecutePasswordChange runs ClickPasswordChange, which checks the
 * three entries locally and calls the mobile API. On success it updates any password kept in
 * secure storage, then navigates back. GoBackCommand pops one navigation level with animation, and
 * Password_Clicked opens ForgotPassWordPage. Each failed check shows a short alert from the
 * IMessage dependency service and stops the flow.
 */
using ApiSDK;
using NorveLix.Interfaces;
using NorveLix.Services.Resource;
using NorveLix.Utils;
using Microsoft.AppCenter.Analytics;
using Refit;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorveLix.ViewModels
{

    public class PasswordChangeViewModel : BaseViewModel
    {
        string popupMessage;        
        /// <summary>
        /// Seconds the success alert is shown; it is also converted to milliseconds for the iOS
        /// wait before leaving the page.
        /// </summary>
        int shortAlertDelay = 2;
        bool isSaveBtnEnabled;


        public ICommand GoBackCommand { get; protected set; }
        public PasswordChangeViewModel()
        {

            GoBackCommand = new Command(async (parameter) =>
            {
                await Shell.Current.GoToAsync("..", true);
            });
            Password_Clicked = new Command(async obj => { await ClickPassword(); });
            ExecutePasswordChange = new Command(async obj => { await ClickPasswordChange(); });
        }


        public string CurrentPassword { get; set; }

        public string NewPassword { get; set; }

        public string ConfirmPassword { get; set; }

        public bool IsValid { get; set; }

        public string PopupMessage
        {
            get => popupMessage;
            set
            {
                popupMessage = value;
                OnPropertyChanged(nameof(PopupMessage));
            }
        }
        public bool IsSaveBtnEnabled
        {
            get => isSaveBtnEnabled;
            set { isSaveBtnEnabled = value; OnPropertyChanged(nameof(IsSaveBtnEnabled)); }
        }


        public Command Password_Clicked { get; }
        public Command ExecutePasswordChange { get; }

        private async Task ClickPassword()
        {
            await Shell.Current.GoToAsync("ForgotPassWordPage");
        }
        /// <summary>
        /// Only sets the flag to true; nothing in this class sets it back to false.
        /// </summary>
        public void EnableSaveBtn()
        {
            IsSaveBtnEnabled = true;
        }
        private async Task ClickPasswordChange()
        {
            // A null, empty or whitespace-only value in any of the three fields stops here, before
            // secure storage or the network is touched.
            if (CurrentPassword == null || CurrentPassword.Trim().Length == 0 || NewPassword == null || NewPassword.Trim().Length == 0 || ConfirmPassword == null || ConfirmPassword.Trim().Length == 0)
            {
                DependencyService.Get<IMessage>().ShortAlert("All fields are mandatory");
                return;
            }

            // A missing stored password becomes an empty string, which skips the current-password
            // check; only when a password is stored must the trimmed entry equal it.
            var password = await SecureStorage.GetAsync("password") ?? "";
            if (password.Trim().Length != 0 && CurrentPassword.Trim() != password)
            {
                DependencyService.Get<IMessage>().ShortAlert("Current password is wrong");
                return;
            }

            // Requires at least one upper-case letter, one lower-case letter, one digit and one of
            // the listed symbols, with a length of 8 or more. The pattern is applied to the
            // untrimmed value, while the confirmation compare uses trimmed values.
            var RegExpression = new Regex(@"^(?=.*?[A-Z])(?=.*?[a-z])(?=.*?[0-9])(?=.*?[#?!@$%^&*-]).{8,}$");
            if (RegExpression.IsMatch(NewPassword))
            {
                if (NewPassword.Trim() != ConfirmPassword.Trim())
                {
                    DependencyService.Get<IMessage>().ShortAlert("New password mismatch");
                    return;
                }
            }
            else
            {
                DependencyService.Get<IMessage>().ShortAlert("Your password must be at least 8 characters long and include one of each of the following: upper case, lower case, number and non-alphanumeric character.");
                return;
            }


            // Stays null when the API call throws, so an exception ends in the same "Entered
            // incorrect information" alert as a rejected change.
            ApiResponse<ChangePasswordResult> response = null;
            await Utility.ShowLoadingPage();
            try
            {
                ChangePassword changePassObj = new ChangePassword(CurrentPassword, NewPassword, ConfirmPassword);
                response = await _mobileApi.ChangePassword(changePassObj, AppManager.Instance.AppName);
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while submitting for the password change, An unexpected error occured.");
            }
            // Runs after the try/catch, so the loading page is hidden whether or not the call
            // failed.
            await Utility.HideLoadingPage();

            if (response != null && response.Content != null && response.Content.Success)
            {
                Analytics.TrackEvent("Profile_ChangePassword", new System.Collections.Generic.Dictionary<string, string> { { "UserId", UserAttributes.Instance.CustId } });
                // A stored password (Remember Me, fingerprint) is replaced by the new one.
                if (password.Trim().Length != 0)
                {
                    await SecureStorage.SetAsync("password", NewPassword.Trim());
                }

                var appName = ResourceService.GetString("AppName");
                await Utility.ShortAlert("Password successfully changed for " + appName, shortAlertDelay);
                // On iOS the code waits the full alert duration (2 × 1000 = 2000 ms) before
                // popping the page; other platforms skip this wait.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    await Task.Delay(shortAlertDelay * 1000);
                }
                await Shell.Current.GoToAsync("..", true);
            }
            else
            {
                DependencyService.Get<IMessage>().ShortAlert("Entered incorrect information");
            }
        }
    }
}
