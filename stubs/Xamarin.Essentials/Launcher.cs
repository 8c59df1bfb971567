// Stand-in for Xamarin.Essentials.Launcher (not usable on this platform): the app the OS would
// launch for a URI is recorded on DeviceActions.Log.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Hands URIs to other apps.
    /// </summary>
    public static class Launcher
    {
        /// <summary>
        /// Opens <paramref name="uri"/> in the app that handles it: logs "launch: &lt;uri&gt;".
        /// </summary>
        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }
            DeviceActions.Record($"launch: {uri.AbsoluteUri}");
            return Task.CompletedTask;
        }
    }
}
