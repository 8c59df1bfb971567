// Stand-in for Microsoft.AppCenter.Crashes.Crashes (Microsoft.AppCenter.Crashes): handled errors
// are recorded on TrackedEvents once Crashes was started.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    /// <summary>
    /// Error reports.
    /// </summary>
    public class Crashes
    {
        /// <summary>
        /// Records a handled error: "error: &lt;type&gt;: &lt;message&gt; {k=v, ...}".
        /// </summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            if (exception == null || !AppCenter.IsStarted(typeof(Crashes)))
            {
                return;
            }
            TrackedEvents.Add($"error: {exception.GetType().Name}: {exception.Message}{TrackedEvents.Format(properties)}");
        }
    }
}
