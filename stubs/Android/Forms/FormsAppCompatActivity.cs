// Stand-in for Xamarin.Forms.Platform.Android (not usable on this platform): FormsAppCompatActivity, the activity
// that hosts a Xamarin.Forms application and passes its lifecycle on (start, sleep, resume, back).
using Android.App;
using Android.Headless;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// An activity that shows a Xamarin.Forms application.
    /// </summary>
    public class FormsAppCompatActivity : Activity
    {
        private Application _application;
        private bool _started;
        private bool _asleep;

        /// <summary>
        /// Shows an application: attaches it to the headless screen (elements platform-enabled, the main
        /// page laid out at the phone's size, Shell content realised, Appearing sent).
        /// </summary>
        /// <param name="application">The application.</param>
        protected void LoadApplication(Application application)
        {
            _application = application;
            Application.SetCurrentApplication(application);
            HeadlessPlatform.Load(application, this);
        }

        /// <summary>
        /// Passes back to the application; finishes the activity when the application does not handle it.
        /// </summary>
        public override void OnBackPressed()
        {
            if (_application?.MainPage != null && _application.MainPage.SendBackButtonPressed())
            {
                return;
            }

            base.OnBackPressed();
        }

        /// <summary>
        /// Starts the application the first time the activity becomes visible.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            if (!_started && _application != null)
            {
                _started = true;
                _application.SendStart();
            }
        }

        /// <summary>
        /// Resumes the application when the activity comes back to the foreground.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (_asleep && _application != null)
            {
                _asleep = false;
                _application.SendResume();
            }
        }

        /// <summary>
        /// Puts the application to sleep when the activity leaves the foreground.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            if (!_asleep && _started && _application != null)
            {
                _asleep = true;
                _application.SendSleep();
            }
        }

        /// <summary>
        /// Detaches the application from the screen.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            HeadlessPlatform.Unload(this);
        }
    }
}
