/*
 * Code-behind for the sign-in screen: it binds a LoginViewModel, shows the app version, picks
 * which biometric button to show from the device's authentication type, and restores or clears
 * remembered credentials each time the page appears. Sign-in runs either from the typed fields or
 * through a biometric prompt that reuses credentials kept in SecureStorage under "usermailkey" and
 * "password". The two biometric handlers share those keys and each reads its own Preferences
 * status flag. When that flag is false or the typed credentials differ from the stored ones, the
 * handler saves the typed values, clears the flag and pushes an enrolment page. The remember-me
 * switch is tied to the fields: ControlStatus forces it off whenever either entry is empty.
 */
using System;
using System.Threading.Tasks;
using NorveLix.Fonts;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Views.Login;
using Microsoft.AppCenter.Analytics;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorveLix.Views
{
    /// <summary>
    /// Login page class
    /// </summary>
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Starts true, so in this page the remember-me alert appears whenever the switch is turned
        /// on while a field is empty.
        /// </summary>
        private bool isSwitchEnable = true;
        /// <summary>
        /// One popup instance is shared: showOkAlert configures and shows it, and
        /// LogoutOKButtonEvent dismisses that same object.
        /// </summary>
        private Syncfusion.XForms.PopupLayout.SfPopupLayout PopupLayout = new Syncfusion.XForms.PopupLayout.SfPopupLayout();
        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        /// <value>The view model.</value>
        public ViewModels.LoginViewModel ViewModel { get; set; } = new ViewModels.LoginViewModel();

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginPage"/> class.
        /// </summary>
        public LoginPage()
        {
            InitializeComponent();

            // Set after InitializeComponent so the XAML bindings and the event handlers all use
            // this one ViewModel instance.
            this.BindingContext = ViewModel;

            Shell.SetNavBarIsVisible(this, false);

            // For example, a CurrentVersion of "2.1.0" makes the label read "V2.1.0".
            VersionName.Text = $"V{VersionTracking.CurrentVersion}";
        }

        private async void ButtonClicked(object sender, EventArgs e)
        {
            // Signing in checks the credentials with the server; the view model stores the
            // logged-in marker and opens the main route only when they are accepted.
            if (ViewModel.AreFieldsValid())
            {
                await ViewModel.Login(useremail.Text.Trim(), password.Text.Trim());
            }
            else
            {
                // With invalid input no login is attempted; the view model only gets its
                // validation rules added.
                ViewModel.AddValidationRules();
            }
        }

        /// <summary>
        /// Called when the page is about to be displayed.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Button labels depend only on the platform string, and they are set before the
            // authentication-type query is awaited.
            if (Device.RuntimePlatform == "iOS")
            {
                LoginWithTouchIdButton.Text = AppResource.LogInIOSLogwithTouchId;
                LoginWithFaceIdButton.Text = AppResource.LogInIOSLogwithFaceId;
            }
            else
            {
                LoginWithTouchIdButton.Text = AppResource.LogInAndroidLogwithTouchId;
                LoginWithFaceIdButton.Text = AppResource.LogInAndroidLogwithFaceId;
            }

            // Queried on every appearance, so a change in the device's biometric setup shows up
            // the next time the page appears.
            var authenticationType = await CrossFingerprint.Current.GetAuthenticationTypeAsync();

            // Exactly one button ends up visible. Fingerprint shows the touch button. Face shows
            // the face button only on iOS. Every other result, including Face on Android, falls
            // back to the touch button.
            if (authenticationType == AuthenticationType.Fingerprint)
            {
                LoginWithTouchIdButton.IsVisible = true;
                LoginWithFaceIdButton.IsVisible = false;
            }
            else if (authenticationType == AuthenticationType.Face && Device.RuntimePlatform == "iOS")
            {
                LoginWithTouchIdButton.IsVisible = false;
                LoginWithFaceIdButton.IsVisible = true;
            }
            else
            {
                LoginWithTouchIdButton.IsVisible = true;
                LoginWithFaceIdButton.IsVisible = false;
            }

            // Runs without waiting: setRememberMeUI schedules its work and returns right away, so
            // the flag resets below may run before the fields are filled.
            setRememberMeUI();

            // Both free-trial flags go back to false each time the login page appears.
            Preferences.Set(Constants.FreeTrialExpireEmail, false);
            Preferences.Set(Constants.FreeTrialExpireEmailInProgress, false);
        }

        /// <summary>
        /// Reads RemembermeStatus first. It then queues the field update on the main thread through
        /// Task.Run and discards the task, so exceptions inside it are not seen by the caller.
        /// </summary>
        private void setRememberMeUI()
        {
            ViewModel.RememberMe = Preferences.Get("RemembermeStatus", false);
            _ = Task.Run(async () => await Device.InvokeOnMainThreadAsync(async () =>
              {
                  if (ViewModel.RememberMe)
                  {
                      var userNameField = await SecureStorage.GetAsync("usermailkey");
                      var passwordField = await SecureStorage.GetAsync("password");

                      // Handlers are detached while the username value is set, so a text change
                      // pushed by the binding does not run UpdateValidation_TextChanged. They are
                      // re-attached before the password is set, so that change does run it.
                      this.useremail.TextChanged -= UpdateValidation_TextChanged;
                      this.password.TextChanged -= UpdateValidation_TextChanged;

                      // A missing stored value comes back as null and is turned into an empty
                      // string.
                      ViewModel.Username.Item1.Value = userNameField == null ? "" : userNameField;

                      this.useremail.TextChanged += UpdateValidation_TextChanged;
                      this.password.TextChanged += UpdateValidation_TextChanged;

                      ViewModel.Password.Item2.Value = passwordField == null ? "" : passwordField;
                  }
                  else
                  {
                      // With remember-me off, both items of Username and Password are cleared, not
                      // just the displayed values.
                      ViewModel.Username.Item1.Value = "";
                      ViewModel.Username.Item2.Value = "";
                      ViewModel.Password.Item1.Value = "";
                      ViewModel.Password.Item2.Value = "";
                  }

                  // Runs after the fields are filled or cleared; if either entry is empty, the
                  // switch is forced off.
                  ControlStatus();
              }).ConfigureAwait(false));
        }

        private async void LoginWithFaceIdButton_Clicked(object sender, EventArgs e)
        {

            string storedUsername = await SecureStorage.GetAsync("usermailkey");
            string storedPassword = await SecureStorage.GetAsync("password");
            bool FaceIDStatus = Preferences.Get(Constants.FaceIDStatus, false);

            // The stored path needs both stored credentials to be non-blank after trimming and
            // FaceIDStatus to be true; otherwise control goes to the enrolment branch below.
            if ((storedUsername != null && storedUsername.Trim().Length > 0 && storedPassword != null && storedPassword.Trim().Length > 0) && FaceIDStatus)
            {
                // && binds tighter than ||, so this means: email typed and fields invalid, or
                // password typed and fields invalid. If both entries are blank, validation is
                // skipped and the stored credentials are used.
                if (useremail.Text != null && useremail.Text.Trim().Length > 0 && !ViewModel.AreFieldsValid() || (password.Text != null && password.Text.Trim().Length > 0 && !ViewModel.AreFieldsValid()))
                {
                    ViewModel.AddValidationRules();
                }
                else
                {
                    if (useremail.Text != null && useremail.Text.Trim().Length > 0 && storedUsername.Trim() != useremail.Text.Trim() || password.Text != null && password.Text.Trim().Length > 0 && storedPassword.Trim() != password.Text.Trim())
                    {
                        await SecureStorage.SetAsync("usermailkey", useremail.Text.Trim());
                        await SecureStorage.SetAsync("password", password.Text.Trim());
                        Preferences.Set(Constants.FaceIDStatus, false);
                        FaceIDPage faceIDPage = new FaceIDPage();
                        await Shell.Current.Navigation.PushAsync(faceIDPage);
                    }
                    else
                    {
                        // Passing false allows only biometric authentication, with no
                        // device-passcode fallback.
                        var isAvailable = await CrossFingerprint.Current.IsAvailableAsync(false);
                        if (!isAvailable)
                        {
                            await DisplayAlert("Alert", "No FaceID available", "OK");
                        }
                        else
                        {
                            var authResult = await CrossFingerprint.Current.AuthenticateAsync(new AuthenticationRequestConfiguration("Northwind Members", "We would like to use your fingerprint for secure login"));

                            // A failed or cancelled prompt ends the handler silently, with no
                            // message.
                            if (authResult.Authenticated)
                            {
                                // Signs in with the stored credentials, not the typed ones. The
                                // analytics event is recorded only after Login returns.
                                await ViewModel.Login(storedUsername.Trim(), storedPassword.Trim());

                                Analytics.TrackEvent("Login_FaceId");
                            }
                        }
                    }
                }
            }
            else
            {
                // Not enrolled: valid typed credentials are saved and the status flag is set to
                // false before the enrolment page opens. This handler never sets the flag to true.
                if (ViewModel.AreFieldsValid())
                {
                    await SecureStorage.SetAsync("usermailkey", useremail.Text.Trim());
                    await SecureStorage.SetAsync("password", password.Text.Trim());
                    Preferences.Set(Constants.FaceIDStatus, false);
                    FaceIDPage faceIDPage = new FaceIDPage();
                    await Shell.Current.Navigation.PushAsync(faceIDPage);
                }
                else
                {
                    ViewModel.AddValidationRules();
                }
            }
        }

        /// <summary>
        /// After login button on touch.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event args.</param>
        private async void Touch_ButtonClicked(object sender, EventArgs e)
        {
          
            // Same flow as the Face ID handler, but it uses TouchIDStatus, TouchIDPage and the
            // "Login_TouchId" event.
            string storedUsername = await SecureStorage.GetAsync("usermailkey");
            string storedPassword = await SecureStorage.GetAsync("password");
            bool TouchIDStatus = Preferences.Get(Constants.TouchIDStatus, false);

            if ((storedUsername != null && storedUsername.Trim().Length > 0 && storedPassword != null && storedPassword.Trim().Length > 0) && TouchIDStatus)
            {
                if (useremail.Text != null && useremail.Text.Trim().Length > 0 && !ViewModel.AreFieldsValid() || (password.Text != null && password.Text.Trim().Length > 0 && !ViewModel.AreFieldsValid()))
                {
                    ViewModel.AddValidationRules();
                }
                else
                {
                    if (useremail.Text != null && useremail.Text.Trim().Length > 0 && storedUsername.Trim() != useremail.Text.Trim() || password.Text != null && password.Text.Trim().Length > 0 && storedPassword.Trim() != password.Text.Trim())
                    {
                        await SecureStorage.SetAsync("usermailkey", useremail.Text.Trim());
                        await SecureStorage.SetAsync("password", password.Text.Trim());
                        Preferences.Set(Constants.TouchIDStatus, false);
                        TouchIDPage faceIDPage = new TouchIDPage();
                        await Shell.Current.Navigation.PushAsync(faceIDPage);
                    }
                    else
                    {
                      
                        var isAvailable = await CrossFingerprint.Current.IsAvailableAsync(false);
                        if (!isAvailable)
                        {
                            await DisplayAlert("Alert", "No TouchID available", "OK");
                        }
                        else
                        {
                            var authResult = await CrossFingerprint.Current.AuthenticateAsync(new AuthenticationRequestConfiguration("Northwind Members", "We would like to use your fingerprint for secure login"));

                            if (authResult.Authenticated)
                            {
                                await ViewModel.Login(storedUsername.Trim(), storedPassword.Trim());

                                Analytics.TrackEvent("Login_TouchId");
                            }
                        }
                    }
                }
            }
            else
            {
                if (ViewModel.AreFieldsValid())
                {
                    await SecureStorage.SetAsync("usermailkey", useremail.Text.Trim());
                    await SecureStorage.SetAsync("password", password.Text.Trim());
                    Preferences.Set(Constants.TouchIDStatus, false);
                    TouchIDPage faceIDPage = new TouchIDPage();
                    await Shell.Current.Navigation.PushAsync(faceIDPage);
                }
                else
                {
                    ViewModel.AddValidationRules();
                }
            }
        }

        private void ShowHidePassword(object sender, EventArgs e)
        {
            // The icon is chosen from the state before the flip: while masked, it switches to
            // Visible and masking is then turned off.
            if (password.IsPassword)
                ShowHideIcon.Text = WKIconCode.Visible;
            else
                ShowHideIcon.Text = WKIconCode.Invisible;

            password.IsPassword = !password.IsPassword;
        }

        private async void SfSwitch_StateChanged(object sender,  SwitchStateChangedEventArgs e)
        {
            if (e.NewValue.Value)
            {
                // Turning the switch on only sets RememberMe when both entries have text;
                // otherwise RememberMe stays false and the alert may show.
                if (!string.IsNullOrEmpty(useremail.Text) && !string.IsNullOrEmpty(password.Text))
                {
                    ViewModel.RememberMe = true;
                }
                else
                {
                    ViewModel.RememberMe = false;
                    if(isSwitchEnable)
                    {
                        showOkAlert();
                    }
                }
            }
            else
            {
                ViewModel.RememberMe = false;
            }
        }

        public void showOkAlert()
        {
            // The popup is rebuilt on every call from the page's "AlertGrid" resource, with no
            // header, footer or close button, so the grid's own OK button has to close it.
            PopupLayout.PopupView.ContentTemplate = new DataTemplate(() => {
                return LoginPageName.Resources["AlertGrid"] as Grid;
            });
            PopupLayout.PopupView.PopupStyle.BorderColor = Color.Transparent;
            PopupLayout.PopupView.PopupStyle.BorderThickness = 0;
            PopupLayout.IsClippedToBounds = true;
            PopupLayout.PopupView.PopupStyle.HasShadow = false;
            PopupLayout.PopupView.ShowFooter = false;
            PopupLayout.PopupView.ShowHeader = false;
            PopupLayout.PopupView.ShowCloseButton = false;
            PopupLayout.PopupView.HeightRequest = 200;
            PopupLayout.Show(false);
        }

        private async void LogoutOKButtonEvent(object sender, EventArgs e)
        {
            // Closes the shared popup opened by showOkAlert.
            PopupLayout.Dismiss(); 
        }

     
        private void AddValue(string v, object text)
        {
            // The cast means any non-string value throws InvalidCastException; null is stored as a
            // null string.
            Preferences.Set(v, (string)text);
        }

        /// <summary>
        /// Get value from preferences.
        /// </summary>
        /// <returns>The value.</returns>
        /// <param name="key">Key.</param>
        public string GetValue(string key)
        {
            // A missing key returns an empty string rather than null.
            return Preferences.Get(key, "");
        }

        private async void NewLoginpage_ButtonClicked(object sender, EventArgs e)
        {
            await Shell.Current.GoToAsync("LoginpageNew");
        }

        private async void Forgot_PasswordClicked(object sender, EventArgs e)
        {
            await Shell.Current.GoToAsync("ForgotPassWordPage");
        }

        void UpdateValidation_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Uses the view model's Username.Item1 and Password.Item2 values rather than the
            // event's new text to compute the colour status.
            ViewModel.ControlColorStatus = ViewModel.SetColor(ViewModel.Username.Item1.Value, ViewModel.Password.Item2.Value);
            ControlStatus();
        }

        private void ControlStatus()
        {
            // Only ever turns the switch off, never on. If that raises the switch's state-changed
            // event, SfSwitch_StateChanged then sets RememberMe to false.
            if (string.IsNullOrEmpty(useremail.Text) || string.IsNullOrEmpty(password.Text))
            {
                Rememberme_Switch.IsOn = false;
            }
        }


    }
}
