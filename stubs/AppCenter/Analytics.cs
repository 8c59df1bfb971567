// Stand-in for Microsoft.AppCenter.Analytics.Analytics (Microsoft.AppCenter.Analytics): events are
// recorded on TrackedEvents once Analytics was started, as App Center drops them before that.
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics
{
    /// <summary>
    /// Usage events.
    /// </summary>
    public class Analytics
    {
        /// <summary>
        /// Records event <paramref name="name"/> with <paramref name="properties"/>:
        /// "event: &lt;name&gt; {k=v, ...}".
        /// </summary>
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (string.IsNullOrEmpty(name) || !AppCenter.IsStarted(typeof(Analytics)))
            {
                return;
            }
            TrackedEvents.Add($"event: {name}{TrackedEvents.Format(properties)}");
        }
    }
}
