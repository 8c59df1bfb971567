/*
 * Shows a support page whose bindings come from a SupportPageViewModel, passes the page's appear
 * and disappear events on to that view model, and lets the user choose one of two support phone
 * lines from an action sheet and dial it. The phone numbers and their menu labels are read from
 * string resources each time the handler runs.
 */
using System;
using PCLStorage;
using Xamarin.Forms;
using Xamarin.Essentials;
using NorveLix.ViewModels.Account;
using Microsoft.AppCenter.Analytics;
using NorveLix.Services.Resource;

namespace NorveLix.Views.MainContent.Profile
{
    /// <summary>
    /// Interaction logic for SupportPage.xaml
    /// </summary>
    public partial class SupportPage : ContentPage
    {
        /// <summary>
        /// The view model
        /// </summary>
        public SupportPageViewModel ViewModel = new SupportPageViewModel();

        #region Constructor
        public SupportPage()
        {
            InitializeComponent();
            // The same ViewModel instance serves as binding target and receives the lifecycle
            // calls, so XAML bindings and those calls act on one shared state.
            BindingContext = ViewModel;
          
        }
        #endregion

        #region Overrides
        /// <summary>
        /// when page is presented
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The base runs first on appearing, while on disappearing the view model is notified
            // before the base.
            ViewModel.ViewAppearing();
        }

        /// <summary>
        /// when page is dismissed
        /// </summary>
        protected override void OnDisappearing()
        {
            ViewModel.ViewDisappearing();
            base.OnDisappearing();
        }
        #endregion


        #region tap action
        /// <summary>
        /// when the call us grid item is tapped
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Click_CallUs(object sender, EventArgs e)
        {
            string contactSupportNumberUSAndCananda = ResourceService.GetString("ContactSupportNumberUSAndCanada");
            string contactSupportNumberInternational = ResourceService.GetString("ContactSupportNumberInternational");
            string contactSupportNumberUSAndCanandaSelection = ResourceService.GetString("ContactSupportNumberUSAndCanadaSelection");
            string contactSupportNumberInternationalSelection = ResourceService.GetString("ContactSupportNumberInternationalSelection");
            // The selected label is compared with the resource labels below, so a cancelled or
            // dismissed sheet matches neither branch and nothing is dialed.
            string action = await DisplayActionSheet("CUSTOMER SERVICE", "Cancel", null, contactSupportNumberUSAndCanandaSelection, contactSupportNumberInternationalSelection);

            try
            {
                if (action == contactSupportNumberUSAndCanandaSelection)
                {
                    // Only parentheses, hyphens and spaces are removed, e.g. "(555) 123-4567"
                    // becomes "5551234567", while a plus sign or dots stay.
                    PhoneDialer.Open(contactSupportNumberUSAndCananda.Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", ""));
                    // The event is tracked only after PhoneDialer.Open returns without throwing.
                    Analytics.TrackEvent("Login_Support_Call Us US & Canada");
                }
                else if (action == contactSupportNumberInternationalSelection)
                {
                    PhoneDialer.Open(contactSupportNumberInternational.Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", ""));
                    Analytics.TrackEvent("Login_Support_Call Us International");
                }
            }
            catch (FeatureNotSupportedException)
            {
                // The device cannot place calls, so nothing is dialed or tracked.
            }
        }

        #endregion
    }
}
