// Stand-in for MediaManager.Media.MediaItemEventArgs and MediaItemFinishedEventHandler
// (Plugin.MediaManager): the argument of MediaItemFinished.
using System;
using MediaManager.Library;

namespace MediaManager.Media
{
    /// <summary>
    /// Handles the end of an item.
    /// </summary>
    public delegate void MediaItemFinishedEventHandler(object sender, MediaItemEventArgs e);

    /// <summary>
    /// Carries the item an event is about.
    /// </summary>
    public class MediaItemEventArgs : EventArgs
    {
        /// <summary>Creates the arguments for <paramref name="mediaItem"/>.</summary>
        public MediaItemEventArgs(IMediaItem mediaItem)
        {
            MediaItem = mediaItem;
        }

        /// <summary>The item.</summary>
        public IMediaItem MediaItem { get; }
    }
}
