using System;
using NorveLix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    /// <summary>
    /// The account page opened from the header: the member's name and credits, and the rows that
    /// open the profile, inbox, support, preferences, transcript and CD testing pages, and log out.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountDetailsPage : ContentPage
    {
        private AccountDetailsViewModel ViewModel => (AccountDetailsViewModel)BindingContext;

        /// <summary>
        /// Builds the page with its AccountDetailsViewModel.
        /// </summary>
        public AccountDetailsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the member's name and credit score each time the page appears.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            var profile = await ViewModel.GetProfileDetails();
            ViewModel.ProfileInformation = profile;
            ProfileNameLabel.Text = $"{profile.Salutation} {profile.Firstname} {profile.Lastname}".Trim();
            var creditScore = await ViewModel.GetCreditScore();
            CreditScoreLabel.Text = $"CME Credits: {(creditScore != null ? creditScore.Credits : 0)}";
        }

        async void LogOut_Tapped(object sender, EventArgs e)
        {
            await ((ViewModels.ShellViewModel)Shell.Current.BindingContext).LogOut();
        }
    }
}
