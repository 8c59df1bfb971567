// Stand-in for Mono.Android's Android.Views.InputMethods: the on-screen keyboard. The phone's keyboard is up while
// a Xamarin.Forms field has focus; hiding it takes the focus away.
using Android.Headless;
using Android.OS;

namespace Android.Views.InputMethods
{
    /// <summary>
    /// How the keyboard is hidden.
    /// </summary>
    public enum HideSoftInputFlags
    {
        None = 0
    }

    /// <summary>
    /// The input method (keyboard) service.
    /// </summary>
    public sealed class InputMethodManager
    {
        internal static readonly InputMethodManager Instance = new InputMethodManager();

        private InputMethodManager()
        {
        }

        /// <summary>
        /// Hides the keyboard of the window holding the focused view: the focused field loses focus.
        /// </summary>
        /// <returns>Whether a keyboard was up.</returns>
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            var focused = HeadlessPlatform.Focused;
            focused?.Unfocus();
            return focused != null;
        }
    }
}
