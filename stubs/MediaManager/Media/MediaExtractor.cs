// Stand-in for MediaManager.Media.IMediaExtractor and MediaExtractor (Plugin.MediaManager): makes
// media items and reads their duration from the media itself (see AudioDuration).
using System;
using System.Threading.Tasks;
using MediaManager.Library;

namespace MediaManager.Media
{
    /// <summary>
    /// Reads metadata of media.
    /// </summary>
    public interface IMediaExtractor
    {
        /// <summary>Makes an item for <paramref name="url"/> with its metadata read.</summary>
        Task<IMediaItem> CreateMediaItem(string url);

        /// <summary>Reads the metadata of <paramref name="mediaItem"/> again.</summary>
        Task<IMediaItem> UpdateMediaItem(IMediaItem mediaItem);
    }

    /// <summary>
    /// Reads the duration from the media's header; a duration the caller set is kept when the
    /// media cannot be read.
    /// </summary>
    public class MediaExtractor : IMediaExtractor
    {
        /// <inheritdoc/>
        public Task<IMediaItem> CreateMediaItem(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                throw new ArgumentNullException(nameof(url));
            }
            return UpdateMediaItem(new MediaItem(url));
        }

        /// <inheritdoc/>
        public async Task<IMediaItem> UpdateMediaItem(IMediaItem mediaItem)
        {
            if (mediaItem == null)
            {
                throw new ArgumentNullException(nameof(mediaItem));
            }
            var duration = await AudioDuration.ReadAsync(mediaItem.MediaUri).ConfigureAwait(false);
            if (duration > TimeSpan.Zero)
            {
                mediaItem.Duration = duration;
            }
            mediaItem.IsMetadataExtracted = true;
            return mediaItem;
        }
    }
}
