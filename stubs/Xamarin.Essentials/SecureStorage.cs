// Stand-in for Xamarin.Essentials.SecureStorage (not usable on this platform): secrets kept in
// memory for the life of the process; every call completes synchronously.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Secret key/value store. The tasks it returns are already complete, so .Result never blocks.
    /// </summary>
    public static class SecureStorage
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        /// <summary>
        /// The value stored under <paramref name="key"/>, or null.
        /// </summary>
        public static Task<string> GetAsync(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException(nameof(key));
            }
            lock (_lock)
            {
                return Task.FromResult(_values.TryGetValue(key, out var value) ? value : null);
            }
        }

        /// <summary>
        /// Stores <paramref name="value"/> under <paramref name="key"/>.
        /// </summary>
        public static Task SetAsync(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException(nameof(key));
            }
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            lock (_lock)
            {
                _values[key] = value;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Removes the key; true when it was there.
        /// </summary>
        public static bool Remove(string key)
        {
            lock (_lock)
            {
                return _values.Remove(key);
            }
        }

        /// <summary>
        /// Removes every key.
        /// </summary>
        public static void RemoveAll()
        {
            lock (_lock)
            {
                _values.Clear();
            }
        }
    }
}
