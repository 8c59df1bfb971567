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

        CDTestingViewModel cDTestingViewModel = new CDTestingViewModel();

        public CDTestingVolumePage() {
            InitializeComponent();

            BindingContext = this.cDTestingViewModel;
        }

        public void ApplyQueryAttributes(IDictionary<string, string> query) {
            try {
                // A missing key makes the dictionary indexer throw, so the catch below also covers
                // an absent key; if "specialtyVolume" is missing, "volume" is never read either.
                if (query["specialtyVolume"] != null) {
                    this.cDTestingViewModel.SpecialtyVolumeObj = query["specialtyVolume"].ToString();
                }
                if (query["volume"] != null) {
                    this.cDTestingViewModel.VolumeStr = query["volume"].ToString();
                }
            } catch (Exception ex) {
                ex.AnalyticsLogError("Error while applying Filter Attributes CD Testing Volume Page.");
            }
        }


        private void TapGestureRecognizer_Tapped(object sender, EventArgs e) {
            // The label text doubles as the toggle state, so the literals here must match the
            // XAML's initial Text exactly, or the first tap does nothing visible.
            if (lblShowAvailable.Text == "Show availability") {
                cDTestingViewModel.ShowAll = false;
                lblShowAvailable.Text = "Show All";
            } else {
                cDTestingViewModel.ShowAll = true;
                lblShowAvailable.Text = "Show availability";
            }
            // Reassigns the same view model instance; ShowAll is already set above.
            BindingContext = this.cDTestingViewModel;
        }

        private async void listView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e) {
            var tappedItem = e.ItemData as CustomerIssueData;

            // Disabled issues (shown grey in the template) are ignored, and the pattern test also
            // rejects items that are not CustomerIssueData.
            if (tappedItem is CustomerIssueData && tappedItem.IsEnabled) {
                var viewModel = new CDTestingIssueViewModel(tappedItem);
                await Shell.Current.Navigation.PushAsync(new CDTestingIssuePage(viewModel));
            }
        }

        private async void SfButton_Clicked_Back(object sender, EventArgs e) {
            // ".." pops one level in the Shell stack, animated.
            await Shell.Current.GoToAsync("..", true);
        }
    }
}
