// Stand-in for MediaManager.CrossMediaManager (Plugin.MediaManager): the one player of the app.
using System;
using System.Threading;

namespace MediaManager
{
    /// <summary>
    /// Gives the app's single player.
    /// </summary>
    public static class CrossMediaManager
    {
        private static readonly Lazy<IMediaManager> _current =
            new Lazy<IMediaManager>(() => new MediaManagerImplementation(), LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// The player.
        /// </summary>
        public static IMediaManager Current => _current.Value;
    }
}
