// Stand-in for the Android part of Xamarin.Essentials (not usable on this platform): Platform.Init and the
// permission-result hand-off a MainActivity makes. The cross-platform APIs live in stubs/Xamarin.Essentials.
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The Android hooks of Xamarin.Essentials.
    /// </summary>
    public static class Platform
    {
        /// <summary>
        /// Gets the activity Essentials was started from.
        /// </summary>
        public static Activity CurrentActivity { get; private set; }

        /// <summary>
        /// Starts Essentials from an activity.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="bundle">Its saved state.</param>
        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
        }

        /// <summary>
        /// Hands a permission result to Essentials. Essentials asks for no permission on this phone, so
        /// no request waits for a result.
        /// </summary>
        /// <param name="requestCode">The request code.</param>
        /// <param name="permissions">The permissions.</param>
        /// <param name="grantResults">The results.</param>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults)
        {
        }
    }
}
