// Stand-in for MediaManager.MediaManagerExtensions (Plugin.MediaManager): IsPlaying().
using MediaManager.Player;

namespace MediaManager
{
    /// <summary>
    /// Helpers on the player.
    /// </summary>
    public static class MediaManagerExtensions
    {
        /// <summary>
        /// True while playing or buffering.
        /// </summary>
        public static bool IsPlaying(this IMediaManager mediaManager) =>
            mediaManager.State == MediaPlayerState.Playing || mediaManager.State == MediaPlayerState.Buffering;
    }
}
