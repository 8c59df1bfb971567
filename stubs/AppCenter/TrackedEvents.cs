// Part of the stand-in for Microsoft.AppCenter: the in-memory record of what the app would have
// sent (starts, events, errors), one line each. Not a type of the real library.
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    /// <summary>
    /// What the app reported to App Center, oldest first, e.g.
    /// "event: Player_AudioPlaying {UserId=12}" or "error: InvalidOperationException: ...".
    /// </summary>
    public static class TrackedEvents
    {
        private static readonly object _lock = new object();
        private static readonly List<string> _lines = new List<string>();

        /// <summary>
        /// A copy of the recorded lines.
        /// </summary>
        public static IReadOnlyList<string> Log
        {
            get
            {
                lock (_lock)
                {
                    return _lines.ToArray();
                }
            }
        }

        /// <summary>
        /// Records one line.
        /// </summary>
        internal static void Add(string line)
        {
            lock (_lock)
            {
                _lines.Add(line);
            }
        }

        /// <summary>
        /// " {k=v, ...}" for non-empty properties, else "".
        /// </summary>
        internal static string Format(IDictionary<string, string> properties) =>
            properties == null || properties.Count == 0
                ? string.Empty
                : " {" + string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}")) + "}";
    }
}
