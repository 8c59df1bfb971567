/*
 * Code-behind for a notification settings page: it binds the page to its own view model and copies
 * two switch toggles into that view model. The schedule setting stays enabled while at least one
 * of the two notification flags is on, and any toggle enables saving.
 */
using NorveLix.ViewModels;
using System;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PushNotificationsPage : ContentPage
    {
        /// <summary>
        /// The page and both switch handlers share this one instance, so flags set here are what
        /// the bindings display.
        /// </summary>
        readonly PushNotificationsViewModel viewModel = new PushNotificationsViewModel();

        public PushNotificationsPage()
        {
            InitializeComponent();
            BindingContext = viewModel;
            // The starting schedule state comes from the view model's initial flags; for example,
            // year credits on and new content off gives enabled.
            if (viewModel.NotifyYearCredits || viewModel.NotifyNewContent)
            {
                viewModel.IsScheduleEnabled = true;
            }
            else if(!viewModel.NotifyYearCredits && !viewModel.NotifyNewContent)
            {
                viewModel.IsScheduleEnabled = false;
            }

        }

        private void SfSwitch_newContent(object sender, SwitchStateChangedEventArgs e)
        {
            // Any toggle, on or off, enables saving; nothing in this page turns it back off.
            viewModel.IsSaveEnable = true;
            if (e.NewValue.Value == true)
            {
                viewModel.NotifyNewContent = true;
                viewModel.IsScheduleEnabled = true;
            }
            else
            {
                viewModel.NotifyNewContent = false;
                // Turning this switch off disables the schedule only if year credits is also off.
                if (viewModel.NotifyNewContent == false && viewModel.NotifyYearCredits == false)
                {
                    viewModel.IsScheduleEnabled = false;
                }
            }
        }

        private void SfSwitch_yearCredits(object sender, SwitchStateChangedEventArgs e)
        {
            viewModel.IsSaveEnable = true;
            if (e.NewValue.Value == true)
            {
                viewModel.NotifyYearCredits = true;
                viewModel.IsScheduleEnabled = true;
            }
            else
            {
                viewModel.NotifyYearCredits = false;

                // Same rule mirrored: the schedule stays enabled while new content is still on.
                if (viewModel.NotifyNewContent == false && viewModel.NotifyYearCredits == false)
                {
                    viewModel.IsScheduleEnabled = false;
                }
            }

        }

        private void Btn_Save_Preferences_Clicked(object sender, EventArgs e)
        {
            // The view model handles persistence of both flags.
            viewModel.SaveNotificationPreference();
        }
    }
}
