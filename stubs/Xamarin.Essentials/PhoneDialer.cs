// Stand-in for Xamarin.Essentials.PhoneDialer (not usable on this platform): the dialer the OS
// would open is recorded on DeviceActions.Log.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Opens the OS dialer.
    /// </summary>
    public static class PhoneDialer
    {
        /// <summary>
        /// Opens the dialer with <paramref name="number"/>: logs "dial: &lt;number&gt;".
        /// </summary>
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
            {
                throw new ArgumentNullException(nameof(number));
            }
            DeviceActions.Record($"dial: {number}");
        }
    }
}
