/*
 * A preferences page that enables its save button only when the picked date range differs from the
 * view model's stored range, and hands the last differing pick to the view model on save.
 */
using System;
using NorveLix.ViewModels;
using Syncfusion.XForms.ComboBox;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrackerPreferencesPage : ContentPage
    {
        public ApiSDK.Profile ProfileInfo;
        private PreferencesTrackerViewModel viewModel = new PreferencesTrackerViewModel();
        public string ChangedDate;

        public TrackerPreferencesPage()
        {
            InitializeComponent();
        }

        void Btn_Save_Clicked(System.Object sender, System.EventArgs e)
        {
            // ChangedDate stays null until a differing range has been picked.
            viewModel.SaveChanges(ChangedDate);
        }

        void cbCMEDateRange_SelectionChanged(System.Object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            // Picking the stored range again disables saving but keeps ChangedDate at the earlier
            // pick.
            if(viewModel.PrefSelectedDateRange != e.Value.ToString())
            {
                ChangedDate = e.Value.ToString();
                SaveTrackerButton.IsEnabled = true;
            }
            else
            {
                SaveTrackerButton.IsEnabled = false;
            }
        }
    }
}
