// Stand-in for Xamarin.Essentials.Browser and BrowserLaunchMode (not usable on this platform): the
// browser the OS would open is recorded on DeviceActions.Log.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// How a page is opened.
    /// </summary>
    public enum BrowserLaunchMode
    {
        /// <summary>The in-app browser the system prefers.</summary>
        SystemPreferred,

        /// <summary>A separate browser app.</summary>
        External
    }

    /// <summary>
    /// Opens web pages.
    /// </summary>
    public static class Browser
    {
        /// <summary>
        /// Opens <paramref name="uri"/> (must be an absolute URI): logs
        /// "browser: &lt;uri&gt; (&lt;mode&gt;)".
        /// </summary>
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            if (string.IsNullOrWhiteSpace(uri))
            {
                throw new ArgumentNullException(nameof(uri));
            }
            var target = new Uri(uri, UriKind.Absolute);
            DeviceActions.Record($"browser: {target.AbsoluteUri} ({launchMode})");
            return Task.CompletedTask;
        }
    }
}
