// Stand-in for MediaManager.Library.IMediaItem and MediaItem (Plugin.MediaManager): one piece of
// media to play and the metadata read from it.
using System;

namespace MediaManager.Library
{
    /// <summary>
    /// One piece of media.
    /// </summary>
    public interface IMediaItem
    {
        /// <summary>Where the media is (URL or file path).</summary>
        string MediaUri { get; set; }

        /// <summary>Length of the media; zero when unknown (then it never ends by itself).</summary>
        TimeSpan Duration { get; set; }

        /// <summary>True once the extractor has read the media.</summary>
        bool IsMetadataExtracted { get; set; }

        /// <summary>Image shown for the item.</summary>
        string DisplayImageUri { get; set; }

        /// <summary>Artwork of the item.</summary>
        string ImageUri { get; set; }
    }

    /// <summary>
    /// One piece of media.
    /// </summary>
    public class MediaItem : IMediaItem
    {
        /// <summary>Creates an item for <paramref name="uri"/>.</summary>
        public MediaItem(string uri)
        {
            MediaUri = uri;
        }

        /// <inheritdoc/>
        public string MediaUri { get; set; }

        /// <inheritdoc/>
        public TimeSpan Duration { get; set; }

        /// <inheritdoc/>
        public bool IsMetadataExtracted { get; set; }

        /// <inheritdoc/>
        public string DisplayImageUri { get; set; }

        /// <inheritdoc/>
        public string ImageUri { get; set; }
    }
}
