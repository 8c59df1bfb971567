// Stand-in for MediaManager.Playback.IPlaybackManager, StateChangedEventArgs and
// StateChangedEventHandler (Plugin.MediaManager): transport control of the player.
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using MediaManager.Player;

namespace MediaManager.Playback
{
    /// <summary>
    /// Handles a change of playback state.
    /// </summary>
    public delegate void StateChangedEventHandler(object sender, StateChangedEventArgs e);

    /// <summary>
    /// Carries the new playback state.
    /// </summary>
    public class StateChangedEventArgs : EventArgs
    {
        /// <summary>Creates the arguments for <paramref name="state"/>.</summary>
        public StateChangedEventArgs(MediaPlayerState state)
        {
            State = state;
        }

        /// <summary>The state now.</summary>
        public MediaPlayerState State { get; }
    }

    /// <summary>
    /// Transport control: play, pause, stop, seek, step, speed.
    /// </summary>
    public interface IPlaybackManager : INotifyPropertyChanged
    {
        /// <summary>How far StepForward moves.</summary>
        TimeSpan StepSizeForward { get; set; }

        /// <summary>How far StepBackward moves.</summary>
        TimeSpan StepSizeBackward { get; set; }

        /// <summary>The playback state.</summary>
        MediaPlayerState State { get; }

        /// <summary>Where in the current item playback is.</summary>
        TimeSpan Position { get; }

        /// <summary>Playback rate, 1 = normal.</summary>
        float Speed { get; set; }

        /// <summary>Plays the current item from its position.</summary>
        Task Play();

        /// <summary>Pauses, keeping the position.</summary>
        Task Pause();

        /// <summary>Stops and goes back to the start.</summary>
        Task Stop();

        /// <summary>Moves to <paramref name="position"/>.</summary>
        Task SeekTo(TimeSpan position);

        /// <summary>Moves forward by StepSizeForward.</summary>
        Task StepForward();

        /// <summary>Moves back by StepSizeBackward.</summary>
        Task StepBackward();
    }
}
