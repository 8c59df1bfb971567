using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ApiSDK.Authentication;
using ApiSDK.Login;
using Newtonsoft.Json;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Utils;
using NorveLix.Validators;
using NorveLix.Validators.Rules;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorveLix.ViewModels
{
    /// <summary>
    /// Sign-in: the email and password fields with their rules, Remember Me, and the Login call that
    /// stores the member's tokens and opens the app.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        bool _rememberMe;
        Color _controlColorStatus = Color.Gray;
        string _loginMessage;

        /// <summary>
        /// Item1 holds the email typed.
        /// </summary>
        public ValidatablePair<string> Username { get; } = new ValidatablePair<string>();

        /// <summary>
        /// Item2 holds the password typed.
        /// </summary>
        public ValidatablePair<string> Password { get; } = new ValidatablePair<string>();

        public bool RememberMe
        {
            get => _rememberMe;
            set
            {
                _rememberMe = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The Login button's colour: the brand colour once both fields hold text.
        /// </summary>
        public Color ControlColorStatus
        {
            get => _controlColorStatus;
            set
            {
                _controlColorStatus = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Why the last sign-in failed; empty when it did not.
        /// </summary>
        public string LoginMessage
        {
            get => _loginMessage;
            set
            {
                _loginMessage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The Login button's colour for what the fields hold.
        /// </summary>
        public Color SetColor(string email, string password)
        {
            return string.IsNullOrWhiteSpace(email) || string.IsNullOrWhiteSpace(password) ? Color.Gray : Color.FromHex("#0D5BA1");
        }

        /// <summary>
        /// Puts the rules on both fields and checks them, showing their messages.
        /// </summary>
        public void AddValidationRules()
        {
            Username.Item1.Validations.Clear();
            Username.Item1.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Email Required" });
            Username.Item1.Validations.Add(new IsValidEmailRule<string> { ValidationMessage = Constants.kErrorEmailInvalidFormat });
            Password.Item2.Validations.Clear();
            Password.Item2.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Password Required" });
            Username.Item1.Validate();
            Password.Item2.Validate();
        }

        /// <summary>
        /// Whether the email is a valid address and a password was typed.
        /// </summary>
        public bool AreFieldsValid()
        {
            return new IsNotNullOrEmptyRule<string>().Check(Username.Item1.Value)
                && new IsValidEmailRule<string>().Check(Username.Item1.Value)
                && new IsNotNullOrEmptyRule<string>().Check(Password.Item2.Value);
        }

        /// <summary>
        /// Signs the member in: on success stores the tokens (and, with Remember Me, the credentials),
        /// loads the member's claims and trial and opens the app; otherwise shows why.
        /// </summary>
        public async Task Login(string email, string password)
        {
            try
            {
                LoginMessage = string.Empty;
                // The fields passed their rules at the tap, so no message of an earlier tap stays beside them.
                Username.Item1.Errors = new List<string>();
                Password.Item2.Errors = new List<string>();
                await Utility.ShowLoadingPage();
                var response = await _mobileApi.Login(new LoginRequest { Email = email, Password = password });
                await Utility.HideLoadingPage();
                if (!response.IsSuccessStatusCode || response.Content == null || !response.Content.Success)
                {
                    // A refused sign-in carries the server's reasons in its body.
                    var refused = response.Content ?? JsonConvert.DeserializeObject<AuthenticationResult>((response.Error as Refit.ApiException)?.Content ?? "{}");
                    LoginMessage = string.Join(Environment.NewLine, refused?.Errors ?? new List<string> { AppResource.SystemSomethingWrongMessage });
                    return;
                }
                await SecureStorage.SetAsync(Constants.kToken, response.Content.Token);
                await SecureStorage.SetAsync(Constants.kRefreshToken, response.Content.RefreshToken);
                Preferences.Set("RemembermeStatus", RememberMe);
                if (RememberMe)
                {
                    await SecureStorage.SetAsync("usermailkey", email);
                    await SecureStorage.SetAsync("password", password);
                }
                await SecureStorage.SetAsync("isLogged", "1");
                await UserAttributes.Instance.Initialize();
                FreeTrial.Initialize();
                await Shell.Current.GoToAsync("//main");
            }
            catch (Exception ex)
            {
                await Utility.HideLoadingPage();
                LoginMessage = AppResource.SystemSomethingWrongMessage;
                ex.AnalyticsLogError("Error while logging in.");
            }
        }
    }
}
