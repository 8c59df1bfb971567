// Stand-in for MediaManager.IMediaManager (Plugin.MediaManager): what the app asks of the player
// beyond playback itself: init, playing a URI or item, the queue, the metadata extractor, events.
using System.Threading.Tasks;
using MediaManager.Library;
using MediaManager.Media;
using MediaManager.Playback;
using MediaManager.Queue;

namespace MediaManager
{
    /// <summary>
    /// The player.
    /// </summary>
    public interface IMediaManager : IPlaybackManager
    {
        /// <summary>Raised when the playback state changes.</summary>
        event StateChangedEventHandler StateChanged;

        /// <summary>Raised when an item has played to its end.</summary>
        event MediaItemFinishedEventHandler MediaItemFinished;

        /// <summary>Reads metadata (duration) of media.</summary>
        IMediaExtractor Extractor { get; }

        /// <summary>The items to play; Current is the one playing.</summary>
        IMediaQueue Queue { get; }

        /// <summary>Prepares the player on the calling (UI) thread.</summary>
        void Init();

        /// <summary>Replaces the queue with the media at <paramref name="uri"/> and plays it.</summary>
        Task<IMediaItem> Play(string uri);

        /// <summary>Replaces the queue with <paramref name="mediaItem"/> and plays it.</summary>
        Task<IMediaItem> Play(IMediaItem mediaItem);
    }
}
