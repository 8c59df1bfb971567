/*
 * Shows the user's credit score and a free-trial banner in the header. A kUpdateCreditScore
 * message from any of the four subscribed sender types runs updateCreditScore, which fetches the
 * score and then refreshes the banner. A theme change refreshes the banner too. The banner starts
 * hidden and appears only when the view model reports a free-trial user; that response also stores
 * the purchase URL that the buy tap opens.
 */
using System.Net.Http;
using NorveLix.Services;
using NorveLix.Utils;
using NorveLix.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HeaderView : ContentView {
        private bool isAdfVisible;

        /// <summary>
        /// The setter raises a change notification so bindings on this view pick up the new value.
        /// </summary>
        public bool IsAdfVisible {
            get => isAdfVisible;
            set {
                isAdfVisible = value;
                OnPropertyChanged(nameof(IsAdfVisible));
            }
        }

        private HeaderViewModel ViewModel = new HeaderViewModel();
        private string redirectUrl = "";

        public HeaderView() {
            InitializeComponent();
            // Each subscription matches on the sender type, so the same message sent from any
            // other type does not reach this view.
            MessagingCenter.Subscribe<AudioPlayerPageViewModel>(this, Constants.kUpdateCreditScore, sender => {
                updateCreditScore();
            });
            MessagingCenter.Subscribe<ViewModels.CDTesting.CDTestingIssueViewModel>(this, Constants.kUpdateCreditScore, sender => {
                updateCreditScore();
            });
            MessagingCenter.Subscribe<Search.MostPopularPage>(this, Constants.kUpdateCreditScore, sender => {
                updateCreditScore();
            });
            MessagingCenter.Subscribe<Search.ReadyForTestingPage>(this, Constants.kUpdateCreditScore, sender => {
                updateCreditScore();
            });

            // Banner colours depend on the light or dark theme, so the trial status is fetched
            // again and the banner repainted.
            Xamarin.Forms.Application.Current.RequestedThemeChanged += (s, a) => {
                updateFreeTrialResponseUI();
            };

            InitalLoad();
        }

        void InitalLoad() {
            // Kept hidden until updateFreeTrialResponseUI confirms a trial user.
            LcpFreeTrialGrid.IsVisible = false;
            if (AppManager.Instance.IsPrisaNexClinicalPulseApp) {
                IsAdfVisible = false;
            } else {
                IsAdfVisible = true;
            }

        }

        async void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e) {
            await Shell.Current.GoToAsync("//Account");
        }

        public async void updateCreditScore() {
            decimal? creditScore = await ViewModel.GetCreditScore();
            // A null score is shown as "0".
            string score = creditScore.HasValue ? creditScore.ToString() : "0";
            CreditScoreValue.Text = score;
            updateFreeTrialResponseUI();
        }

        async void TapGestureBuy_Tapped(object sender, System.EventArgs e) {
            try {
                // redirectUrl holds the purchase URL from the latest trial response and keeps its
                // initial value until one arrives.
                await Browser.OpenAsync(redirectUrl, BrowserLaunchMode.SystemPreferred);
                Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Free_Trial_Purchase_Click");
            } catch(System.Exception exception) {
                // Failures are logged here because an async void handler cannot pass exceptions to
                // a caller.
                exception.AnalyticsLogError("An unexpected error occured. No browser may be installed on the device.");
            }
        }

        async void updateFreeTrialResponseUI() {
            var response = await ViewModel.GetIsLcpFreeTrial();
            if (response != null && response.isFreeTrialUser) {
                if (Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Light) {
                    // Expired trials get a red background and active ones blue, with lighter
                    // shades of both in the dark theme.
                    LcpFreeTrialGrid.BackgroundColor = response.isExpired ? Color.FromHex("#E5202E") : Color.FromHex("#105083");
                } else {
                    LcpFreeTrialGrid.BackgroundColor = response.isExpired ? Color.FromHex("#F6B1B6") : Color.FromHex("#A3D1EC");
                }

                LcpFreeTrialGrid.IsVisible = true;
                // For example, 0 gives the last-day text, 1 the singular form, and 3 gives "You
                // have 3 days left". Negative values take the expired branch, which requests the
                // expiry mail on every refresh that reaches it.
                if (response.remainingDays == 0) {
                    FreeTrialDaysLeft.Text = "Today is the last day of your free trial.";
                } else if (response.remainingDays == 1) {
                    FreeTrialDaysLeft.Text = "You have " + response.remainingDays + " day left for your free trial.";
                } else if (response.remainingDays > 1) {
                    FreeTrialDaysLeft.Text = "You have " + response.remainingDays + " days left for your free trial.";
                } else {
                    FreeTrialDaysLeft.Text = "Your 7-day free trial has expired.";
                    ViewModel.SendFreeTrialExpireMail();
                }
                redirectUrl = response.purchaseUrl;
            } else {
                // Covers both a null response and a user who is not on a free trial.
                LcpFreeTrialGrid.IsVisible = false;
            }
        }
    }
}
