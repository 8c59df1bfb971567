// Stand-in for Mono.Android (not usable on this platform): Android.OS, the saved-state bundle and the platform
// version (this phone runs Android 11, API 30).
using System.Collections.Generic;

namespace Android.OS
{
    /// <summary>
    /// A handle on an object of another process (a window's token).
    /// </summary>
    public interface IBinder
    {
    }

    /// <summary>
    /// A window's token.
    /// </summary>
    public sealed class Binder : IBinder
    {
    }

    /// <summary>
    /// A map of string keys to values (saved state, intent extras).
    /// </summary>
    public class Bundle
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Bundle"/> class.
        /// </summary>
        public Bundle()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Bundle"/> class with the values of another.
        /// </summary>
        /// <param name="b">The bundle copied.</param>
        public Bundle(Bundle b)
        {
            foreach (var pair in b._values)
            {
                _values[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// Returns the keys.
        /// </summary>
        /// <returns>The keys.</returns>
        public ICollection<string> KeySet()
        {
            return new List<string>(_values.Keys);
        }

        /// <summary>
        /// Tells whether a key is present.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>True when it is.</returns>
        public bool ContainsKey(string key)
        {
            return _values.ContainsKey(key);
        }

        /// <summary>
        /// Stores a string.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void PutString(string key, string value)
        {
            _values[key] = value;
        }

        /// <summary>
        /// Returns a string.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The value, or null when the key is absent or holds no string.</returns>
        public string GetString(string key)
        {
            return _values.TryGetValue(key, out var value) ? value as string : null;
        }
    }

    /// <summary>
    /// Facts about the build of the platform.
    /// </summary>
    public static class Build
    {
        /// <summary>
        /// The platform version.
        /// </summary>
        public static class VERSION
        {
            /// <summary>
            /// Gets the API level of the platform.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.R;

            /// <summary>
            /// Gets the user-visible version string.
            /// </summary>
            public static string Release => "11";
        }
    }

    /// <summary>
    /// API levels.
    /// </summary>
    public enum BuildVersionCodes
    {
        /// <summary>Android 6.0.</summary>
        M = 23,

        /// <summary>Android 7.0.</summary>
        N = 24,

        /// <summary>Android 8.0 (notification channels).</summary>
        O = 26,

        /// <summary>Android 8.1.</summary>
        OMr1 = 27,

        /// <summary>Android 9.</summary>
        P = 28,

        /// <summary>Android 10.</summary>
        Q = 29,

        /// <summary>Android 11.</summary>
        R = 30,

        /// <summary>Android 12.</summary>
        S = 31,

        /// <summary>Android 13.</summary>
        Tiramisu = 33,
    }
}
