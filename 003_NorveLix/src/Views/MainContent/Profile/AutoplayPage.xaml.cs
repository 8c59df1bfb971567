/*
 * Code-behind for an autoplay settings page: toggling the switch records the chosen state in a
 * field and enables saving, and the save button passes that recorded state to
 * autoPlayViewModel.saveAutoPlayPreference.
 */
using System;
using NorveLix.ViewModels;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AutoplayPage : ContentPage
    {
        /// <summary>
        /// Starts false, so the stored value is false until the switch reports a change.
        /// </summary>
        bool enableAutoPlay = false;
        public AutoplayPage()
        {
            InitializeComponent();
        }

        void SfSwitch_StateChanged(System.Object sender, SwitchStateChangedEventArgs e)
        {
            // NewValue is a nullable bool, and .Value reads its definite state.
            enableAutoPlay = e.NewValue.Value;

            if (autoPlayViewModel != null)
            {
                autoPlayViewModel.SaveEnabled = true;
            }
            // The button is enabled directly as well as through SaveEnabled.
            SaveButton.IsEnabled = true;
        }

        void Btn_Save_Clicked(System.Object sender, System.EventArgs e)
        {
            autoPlayViewModel.saveAutoPlayPreference(enableAutoPlay);
        }
    }
}
