// Stand-in for Microsoft.AppCenter.AppCenter (Microsoft.AppCenter): Start picks this platform's
// app secret and switches on the services named; nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    /// <summary>
    /// Starts App Center services.
    /// </summary>
    public static class AppCenter
    {
        private static readonly object _lock = new object();
        private static readonly HashSet<Type> _started = new HashSet<Type>();

        /// <summary>
        /// Starts <paramref name="services"/> (typeof(Analytics), typeof(Crashes)) with the Android
        /// secret of <paramref name="appSecret"/> ("android=...;ios=..." or a bare secret). Without
        /// a secret for Android nothing starts.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            var secret = AndroidSecret(appSecret);
            if (string.IsNullOrEmpty(secret) || services == null)
            {
                TrackedEvents.Add("start: refused, no Android app secret");
                return;
            }
            lock (_lock)
            {
                foreach (var service in services)
                {
                    _started.Add(service);
                }
            }
            TrackedEvents.Add($"start: {secret} {string.Join(", ", services.Select(s => s.Name))}");
        }

        /// <summary>
        /// True once <paramref name="service"/> was started.
        /// </summary>
        internal static bool IsStarted(Type service)
        {
            lock (_lock)
            {
                return _started.Contains(service);
            }
        }

        private static string AndroidSecret(string appSecret)
        {
            if (string.IsNullOrWhiteSpace(appSecret))
            {
                return null;
            }
            if (!appSecret.Contains("="))
            {
                return appSecret.Trim();
            }
            foreach (var part in appSecret.Split(';'))
            {
                var pair = part.Split(new[] { '=' }, 2);
                if (pair.Length == 2 && pair[0].Trim() == "android")
                {
                    return pair[1].Trim();
                }
            }
            return null;
        }
    }
}
