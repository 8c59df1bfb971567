/*
 * Shows customer issue groups from a CDTestingViewModel, opens a volume page through Shell routing
 * when a group is tapped, and navigates back on the back button.
 */
using ApiSDK.CDTesting;
using NorveLix.ViewModels.CDTesting;
using Syncfusion.ListView.XForms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CDTestingPage : ContentPage
    {
        /// <summary>
        /// Each page instance creates its own view model, which becomes the binding context once
        /// the XAML is loaded.
        /// </summary>
        private CDTestingViewModel cDTestingViewModel = new CDTestingViewModel();
        public CDTestingPage()
        {
            InitializeComponent();
            BindingContext = cDTestingViewModel;
        }

        private async void CustomerIssuesGroupList_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // The "as" cast yields null for tapped items of any other type, so those taps do
            // nothing.
            var grp = e.ItemData as CustomerIssuesGroup;
            if (grp != null)
            {
                // Passes the group's SpecialtyVolume and Volume, escaped, as query parameters to the
                // route "CDTestingVolumePage".
                await Shell.Current.GoToAsync($"CDTestingVolumePage?specialtyVolume={Uri.EscapeDataString(grp.SpecialtyVolume ?? "")}&volume={Uri.EscapeDataString(grp.Volume ?? "")}");
            }
        }

        private async void SfButton_Clicked_Back(object sender, EventArgs e)
        {
            // The ".." route goes back one level in Shell navigation, with animation.
            await Shell.Current.GoToAsync("..", true);
        }
    }
}
