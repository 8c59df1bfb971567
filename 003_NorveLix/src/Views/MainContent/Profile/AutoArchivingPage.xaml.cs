/*
 * Code-behind for a settings page whose switches set auto-archive flags on a view model and whose
 * button saves them. Each switch handler marks the settings as changed, then copies the switch's
 * new on/off state into one view-model flag. The handlers rely on the view model taken from the
 * BindingContext in the constructor.
 */
using NorveLix.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Buttons;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AutoArchivingPage : ContentPage
    {
        /// <summary>
        /// Shared by every handler below; it is null until the constructor has run.
        /// </summary>
        AutoArchiveViewModel viewModel;
        public AutoArchivingPage()
        {
            InitializeComponent();
            // Takes the view model the XAML creates during InitializeComponent, so bindings and
            // these handlers share one instance; it must follow that call.
            viewModel = (AutoArchiveViewModel)BindingContext;
        }

        private void SfSwitch_postest(object sender, SwitchStateChangedEventArgs e)
        {
            // Any toggle, on or off, enables saving, even if the switch returns to its earlier
            // state.
            viewModel.IsSaveEnable = true;
            if (e.NewValue.Value == true)
            {
                viewModel.AutoArchivePostTest = true;
            }
            else
            {
                viewModel.AutoArchivePostTest = false;
            }
        }

        private void SfSwitch_nocredits(object sender, SwitchStateChangedEventArgs e)
        {
            viewModel.IsSaveEnable = true;
            if (e.NewValue.Value == true)
            {
                viewModel.AutoArchiveNoCredits = true;
            }
            else
            {
                viewModel.AutoArchiveNoCredits = false;
            }
        }

        private void SfSwitch_date(object sender, SwitchStateChangedEventArgs e)
        {
            viewModel.IsSaveEnable = true;
            if (e.NewValue.Value == true)
            {
                viewModel.IsPublicationDateSelected = true;
                // Only switching on copies the month range into selectedMonth; switching off
                // leaves selectedMonth unchanged.
                viewModel.selectedMonth = viewModel.SelectedMonthRange;
            }
            else
            {
                viewModel.IsPublicationDateSelected = false;
            }
        }

        private void Btn_Save_Clicked(object sender, EventArgs e)
        {
            // The view model handles persisting; this page does not reset IsSaveEnable afterwards.
            viewModel.SaveAutoArchivePreference();
        }
    }
}
