// Stand-in for Xamarin.Essentials.Preferences (not usable on this platform): key/value settings
// kept in memory for the life of the process.
using System;
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    /// <summary>
    /// App settings stored by key. A value is returned only under the type it was stored with.
    /// </summary>
    public static class Preferences
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// The string stored under <paramref name="key"/>, or <paramref name="defaultValue"/>.
        /// </summary>
        public static string Get(string key, string defaultValue) => Read(key, defaultValue);

        /// <summary>
        /// The bool stored under <paramref name="key"/>, or <paramref name="defaultValue"/>.
        /// </summary>
        public static bool Get(string key, bool defaultValue) => Read(key, defaultValue);

        /// <summary>
        /// Stores a string; a null value removes the key.
        /// </summary>
        public static void Set(string key, string value)
        {
            if (value == null)
            {
                Remove(key);
                return;
            }
            Write(key, value);
        }

        /// <summary>
        /// Stores a bool.
        /// </summary>
        public static void Set(string key, bool value) => Write(key, value);

        /// <summary>
        /// Removes the key and its value.
        /// </summary>
        public static void Remove(string key)
        {
            lock (_lock)
            {
                _values.Remove(CheckKey(key));
            }
        }

        /// <summary>
        /// Removes every key (used by <see cref="DeviceActions.Reset"/>).
        /// </summary>
        internal static void Clear()
        {
            lock (_lock)
            {
                _values.Clear();
            }
        }

        private static T Read<T>(string key, T defaultValue)
        {
            lock (_lock)
            {
                return _values.TryGetValue(CheckKey(key), out var value) && value is T typed ? typed : defaultValue;
            }
        }

        private static void Write(string key, object value)
        {
            lock (_lock)
            {
                _values[CheckKey(key)] = value;
            }
        }

        private static string CheckKey(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            return key;
        }
    }
}
