// Stand-in for Plugin.CurrentActivity (not usable on this platform): the activity in the foreground.
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    /// <summary>
    /// Knows the activity in the foreground.
    /// </summary>
    public interface ICurrentActivity
    {
        /// <summary>
        /// Gets or sets the current activity.
        /// </summary>
        Activity Activity { get; set; }

        /// <summary>
        /// Starts tracking from an activity.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="bundle">Its saved state.</param>
        void Init(Activity activity, Bundle bundle);
    }

    /// <summary>
    /// The entry point of the plugin.
    /// </summary>
    public static class CrossCurrentActivity
    {
        /// <summary>
        /// Gets the implementation.
        /// </summary>
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();

        /// <summary>
        /// Remembers the activity it was started from; before that, the foreground activity.
        /// </summary>
        private sealed class CurrentActivityImplementation : ICurrentActivity
        {
            private Activity _activity;

            /// <inheritdoc/>
            public Activity Activity
            {
                get => _activity ?? Android.Headless.Launcher.Activity;
                set => _activity = value;
            }

            /// <inheritdoc/>
            public void Init(Activity activity, Bundle bundle)
            {
                _activity = activity;
            }
        }
    }
}
