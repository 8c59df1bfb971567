using NorveLix.Interfaces;
using Android.App;
using Android.Widget;

namespace BelneLio.Droid.Utils
{
    /// <summary>
    /// Defines the <see cref="MessageAndroid" />.
    /// </summary>
    public class MessageAndroid : IMessage
    {
        /// <summary>
        /// Defines the SHORT_DELAY.
        /// </summary>
        private const int SHORT_DELAY = 2;

        /// <summary>
        /// The LongAlert.
        /// </summary>
        /// <param name="message">The message<see cref="string"/>.</param>
        public void LongAlert(string message)
        {
            showAlert(message, ToastLength.Long);
        }

        /// <summary>
        /// The ShortAlert.
        /// </summary>
        /// <param name="message">The message<see cref="string"/>.</param>
        public void ShortAlert(string message)
        {
            showAlert(message, ToastLength.Short);
        }

        /// <summary>
        /// The ShortAlert.
        /// </summary>
        /// <param name="message">The message<see cref="string"/>.</param>
        /// <param name="delay">The delay<see cref="int"/>.</param>
        public void ShortAlert(string message, int delay)
        {
            // A delay above SHORT_DELAY (2) gives a long toast, so 2 stays short and 3 becomes
            // long; Android toasts support only these two lengths.
            var alerttime = delay > SHORT_DELAY ? ToastLength.Long : ToastLength.Short;
            showAlert(message, alerttime);
        }

        /// <summary>
        /// The showAlert.
        /// </summary>
        /// <param name="message">The message<see cref="string"/>.</param>
        /// <param name="toastLength">The toastLength<see cref="ToastLength"/>.</param>
        private void showAlert(string message, ToastLength toastLength)
        {
            // Null or empty messages are dropped silently instead of showing an empty toast.
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            // The application context is used, so a toast can be shown without an activity.
            Toast.MakeText(Application.Context, message, toastLength).Show();
        }
    }
}
