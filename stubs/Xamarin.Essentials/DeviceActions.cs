// Stand-in for Xamarin.Essentials (not usable on this platform): what the phone's OS would show
// for Share, Email, PhoneDialer, Browser and Launcher, kept as lines the stand-in phone prints,
// and the one "fresh install" hook. Not a type of the real library.
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Record of what the OS was asked to show (share sheet, mail composer, dialer, browser,
    /// launched URIs), one line per request, e.g. "share: Title https://...".
    /// </summary>
    public static class DeviceActions
    {
        private static readonly object _lock = new object();
        private static readonly List<string> _log = new List<string>();

        /// <summary>
        /// A copy of the recorded lines, oldest first.
        /// </summary>
        public static IReadOnlyList<string> Log
        {
            get
            {
                lock (_lock)
                {
                    return _log.ToArray();
                }
            }
        }

        /// <summary>
        /// Starts the phone afresh, as a newly installed app in a new process would find it:
        /// preferences, secure storage, version history and the app's folders are wiped, the log
        /// is emptied, connectivity handlers are dropped and the network is back on.
        /// </summary>
        public static void Reset()
        {
            Preferences.Clear();
            SecureStorage.RemoveAll();
            VersionTracking.Clear();
            FileSystem.Clear();
            Connectivity.Clear();
            lock (_lock)
            {
                _log.Clear();
            }
        }

        /// <summary>
        /// Adds one line to the log.
        /// </summary>
        internal static void Record(string line)
        {
            lock (_lock)
            {
                _log.Add(line);
            }
        }
    }
}
