// Stand-in for Xamarin.Essentials.VersionTracking (not usable on this platform): the installed
// app's version is the version of the assembly that calls Track() (the app's own assembly); the
// history of tracked versions lives in memory, so each new process is a first launch.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Tracks the versions the app has been launched with.
    /// </summary>
    public static class VersionTracking
    {
        private static readonly object _lock = new object();
        private static readonly List<string> _versions = new List<string>();
        private static string _currentVersion;
        private static bool _isFirstLaunchEver;

        /// <summary>
        /// Records this launch of the calling app's version.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Track()
        {
            var version = VersionOf(Assembly.GetCallingAssembly());
            lock (_lock)
            {
                _currentVersion = version;
                _isFirstLaunchEver = _versions.Count == 0;
                if (!_versions.Contains(version))
                {
                    _versions.Add(version);
                }
            }
        }

        /// <summary>
        /// The running app's version as "major.minor.build", e.g. "1.0.0".
        /// </summary>
        public static string CurrentVersion
        {
            get
            {
                lock (_lock)
                {
                    return _currentVersion ?? VersionOf(Assembly.GetEntryAssembly());
                }
            }
        }

        /// <summary>
        /// True when the last Track() found no earlier launch.
        /// </summary>
        public static bool IsFirstLaunchEver
        {
            get
            {
                lock (_lock)
                {
                    return _isFirstLaunchEver;
                }
            }
        }

        /// <summary>
        /// Forgets the history (used by <see cref="DeviceActions.Reset"/>).
        /// </summary>
        internal static void Clear()
        {
            lock (_lock)
            {
                _versions.Clear();
                _currentVersion = null;
                _isFirstLaunchEver = false;
            }
        }

        private static string VersionOf(Assembly assembly)
        {
            var version = assembly?.GetName().Version ?? new Version(1, 0, 0);
            return version.ToString(3);
        }
    }
}
