using Android.Content;
using Android.Views.InputMethods;
using NorveLix.Interfaces;
using Plugin.CurrentActivity;

namespace BelneLio.Droid.Utils
{
    /// <summary>
    /// Hides the on-screen keyboard of the current activity.
    /// </summary>
    public class KeyboardHelper : IKeyboardHelper
    {
        /// <summary>
        /// Hides the keyboard of the window holding the focused view.
        /// </summary>
        public void HideKeyboard()
        {
            var activity = CrossCurrentActivity.Current.Activity;
            var inputMethodManager = activity.GetSystemService(Context.InputMethodService) as InputMethodManager;
            inputMethodManager?.HideSoftInputFromWindow(activity.CurrentFocus?.WindowToken, HideSoftInputFlags.None);
        }
    }
}
