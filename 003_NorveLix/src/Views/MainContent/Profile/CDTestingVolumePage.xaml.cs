/*
 * Shows a CD testing volume list bound to a single CDTestingViewModel. Shell navigation query
 * values are unescaped and passed into that view model. A label toggles the view model's ShowAll
 * flag. Tapping an enabled issue opens its own issue page, and the back button returns one level.
 */
using NorveLix.Utils;
using NorveLix.ViewModels;
using NorveLix.ViewModels.CDTesting;
using ApiSDK.CDTesting;
using System;
using System.Collections.Generic;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CDTestingVolumePage : ContentPage, IQueryAttributable {

        /// <summary>
        /// The view model is created without loading groups; the constructor, the query handler and
        /// the toggle all share this one instance.
        /// </summary>
        CDTestingViewModel cDTestingViewModel = new CDTestingViewModel(loadGroups: false);

        public CDTestingVolumePage() {
            InitializeComponent();

            BindingContext = this.cDTestingViewModel;
        }

        public void ApplyQueryAttributes(IDictionary<string, string> query) {
            try {
                // Opened without a query (e.g. from Preferences) nothing is set and the list stays empty.
                if (query.TryGetValue("specialtyVolume", out var specialtyVolume) && specialtyVolume != null) {
                    // Shell query values arrive URI-escaped, so they are decoded before the view
                    // model sees them.
                    this.cDTestingViewModel.SpecialtyVolumeObj = Uri.UnescapeDataString(specialtyVolume);
                }
                if (query.TryGetValue("volume", out var volume) && volume != null) {
                    this.cDTestingViewModel.VolumeStr = Uri.UnescapeDataString(volume);
                }
            } catch (Exception ex) {
                // Failures are logged and swallowed, so the page still opens.
                ex.AnalyticsLogError("Error while applying Filter Attributes CD Testing Volume Page.");
            }
        }


        private void TapGestureRecognizer_Tapped(object sender, EventArgs e) {
            if (lblShowAvailable.Text == "Show availability") {
                cDTestingViewModel.ShowAll = false;
                lblShowAvailable.Text = "Show All";
            } else {
                cDTestingViewModel.ShowAll = true;
                lblShowAvailable.Text = "Show availability";
            }
            BindingContext = this.cDTestingViewModel;
        }

        private async void listView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e) {
            var tappedItem = e.ItemData as CustomerIssueData;

            // Taps on items that are not CustomerIssueData, or on disabled issues, do nothing.
            if (tappedItem is CustomerIssueData && tappedItem.IsEnabled) {
                var viewModel = new CDTestingIssueViewModel(tappedItem);
                await Shell.Current.Navigation.PushAsync(new CDTestingIssuePage(viewModel));
            }
        }

        private async void SfButton_Clicked_Back(object sender, EventArgs e) {
            // "..", with animation on, pops one level back.
            await Shell.Current.GoToAsync("..", true);
        }
    }
}
