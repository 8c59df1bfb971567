// Stand-in for MediaManager.Player.MediaPlayerState (Plugin.MediaManager): playback states.
namespace MediaManager.Player
{
    /// <summary>
    /// What the player is doing.
    /// </summary>
    public enum MediaPlayerState
    {
        /// <summary>Not playing; position at the start or at the end of the item.</summary>
        Stopped,

        /// <summary>Reading the item before playing.</summary>
        Loading,

        /// <summary>Waiting for data while playing.</summary>
        Buffering,

        /// <summary>Playing.</summary>
        Playing,

        /// <summary>Paused.</summary>
        Paused,

        /// <summary>The item could not be played.</summary>
        Failed
    }
}
