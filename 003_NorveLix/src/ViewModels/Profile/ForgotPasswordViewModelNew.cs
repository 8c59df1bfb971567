/*
 * Validates the typed email, sends a reset request through one of two endpoints chosen by the app
 * flag, and reports the outcome in an alert. The command wraps SendReset in RunIsBusyTaskAsync. A
 * blank or badly shaped email stops before any network call. On success the page goes back. On
 * failure the user stays on the page, with the server's message or a generic one.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using ApiSDK.Login;
using NorveLix.Resources;
using NorveLix.Utils;
using Xamarin.Forms;

namespace NorveLix.ViewModels
{
    /// <summary>
    /// Page model of the forgot password page: sends a password reset to the email typed.
    /// </summary>
    public class ForgotPasswordViewModelNew : BaseViewModel
    {
        private const string EmailPattern = @"^[^@\s]+@[^@\s]+\.[^@\s]+$";
        private string _forgotEmail;

        /// <summary>
        /// The email typed.
        /// </summary>
        public string ForgotEmail
        {
            get => _forgotEmail;
            set { _forgotEmail = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Goes back one page.
        /// </summary>
        public ICommand GoBackCommand { get; }

        /// <summary>
        /// Sends the password reset.
        /// </summary>
        public Command ExecuteForgotPassWord { get; }

        /// <summary>
        /// Builds the commands.
        /// </summary>
        public ForgotPasswordViewModelNew()
        {
            GoBackCommand = new Command(async () => await Shell.Current.GoToAsync(".."));
            ExecuteForgotPassWord = new Command(async () => await RunIsBusyTaskAsync(SendReset));
        }

        private async Task SendReset()
        {
            // Trimming keeps stray edge spaces from failing the pattern, which rejects any
            // whitespace. A null email stays null and is caught by the empty check.
            string email = ForgotEmail?.Trim();
            if (string.IsNullOrEmpty(email))
            {
                await Application.Current.MainPage.DisplayAlert("", "Email can't be empty", "Ok");
                return;
            }
            if (!Regex.IsMatch(email, EmailPattern))
            {
                await Application.Current.MainPage.DisplayAlert("", "Email Format is Invalid", "Ok");
                return;
            }
            try
            {
                var request = new ForgotPassRequest { Email = email };
                bool success;
                string message;
                // The two endpoints reply in different shapes. Here success means only an HTTP
                // success code, and the raw response body is used as the message.
                if (AppManager.Instance.IsPrisaNexClinicalPulseApp)
                {
                    var response = await _mobileApi.LCPForgotPassword(request);
                    success = response.IsSuccessStatusCode;
                    message = response.Content;
                }
                else
                {
                    var response = await _mobileApi.ForgotPassword(request);
                    // Here the body's own Success flag must also be true, so a 200 reply that
                    // reports failure is treated as a failure.
                    success = response.IsSuccessStatusCode && response.Content != null && response.Content.Success;
                    // A failed call has no Content, so the message is read from the Refit
                    // ApiException's error body. If there is no such body, "{}" deserializes into
                    // a result whose Message is null, and the generic text is shown.
                    message = (response.Content ?? Newtonsoft.Json.JsonConvert.DeserializeObject<ForgotpasswordResult>((response.Error as Refit.ApiException)?.Content ?? "{}"))?.Message;
                }
                if (success)
                {
                    // An empty server message on success falls back to a text that names the
                    // address.
                    await Application.Current.MainPage.DisplayAlert("", string.IsNullOrEmpty(message) ? $"Password reset instructions were sent to {email}." : message, AppResource.SystemOK);
                    await Shell.Current.GoToAsync("..");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.SystemAlert, string.IsNullOrEmpty(message) ? AppResource.SystemSomethingWrongMessage : message, AppResource.SystemOK);
                }
            }
            catch (Exception ex)
            {
                // A network failure or unreadable error JSON lands here. It is logged and shown as
                // the generic alert.
                ex.AnalyticsLogError("Error while sending forgot password email.");
                await Application.Current.MainPage.DisplayAlert(AppResource.SystemAlert, AppResource.SystemSomethingWrongMessage, AppResource.SystemOK);
            }
        }
    }
}
