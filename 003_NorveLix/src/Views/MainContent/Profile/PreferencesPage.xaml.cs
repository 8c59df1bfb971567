/*
 * Lets the user turn face or fingerprint unlock on and off with a single switch, stored as two
 * boolean preferences. The constructor sets a label for the current platform, then shows the
 * switch as on if either stored flag is true. The state-change handler writes both flags to the
 * new value and logs an analytics event.
 */
using NorveLix.Controls;
using NorveLix.Services;
using Microsoft.AppCenter.Analytics;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorveLix.Views.MainContent.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreferencesPage : ContentPage
    {
        public PreferencesPage()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == "iOS")
            {
                EnableFaceFingerprint.Text = NorveLix.Resources.AppResource.ProfileIOSEnableFaceIdTouchId;
            }
            else
            {
                EnableFaceFingerprint.Text = NorveLix.Resources.AppResource.ProfileIAndroidEnableFaceIdTouchId;

            }
            // Keys that have never been stored read as false, so the switch starts off until the
            // user turns it on.
            var FingerprintStatus = Preferences.Get(Constants.TouchIDStatus, false);
            var FaceIDStatus = Preferences.Get(Constants.FaceIDStatus, false);

            // Either flag alone turns the switch on.
            if (FingerprintStatus || FaceIDStatus)
            {
               
                StateSwitch.IsOn = true;
            }
            else
            {
                StateSwitch.IsOn = false;
            }

        }

        private void SfSwitch_StateChanged(object sender, SwitchStateChangedEventArgs e)
        {
            if (e.NewValue.Value)
            {
                // Both flags are written together, so a change from the switch leaves them equal.
                Preferences.Set(Constants.TouchIDStatus, true);
                Preferences.Set(Constants.FaceIDStatus, true);
                StateSwitch.IsOn = true;
                Analytics.TrackEvent("Profile_Face/TouchId_Enabeled");

            }
            else
            {
                Preferences.Set(Constants.TouchIDStatus, false);
                Preferences.Set(Constants.FaceIDStatus, false);
                StateSwitch.IsOn = false;
                Analytics.TrackEvent("Profile_Face/TouchId_Disabeled");
            }
        }

    }
}
