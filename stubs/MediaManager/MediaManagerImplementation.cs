// Stand-in for MediaManager's platform player (Plugin.MediaManager) on a machine with no audio
// device: keeps the queue and the state, advances the position with real time x Speed while
// playing, reports it about once a second (PropertyChanged "PreviousPosition"), ends the item at
// its duration (MediaItemFinished) and goes on with the next queued item.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using MediaManager.Library;
using MediaManager.Media;
using MediaManager.Playback;
using MediaManager.Player;
using MediaManager.Queue;

namespace MediaManager
{
    /// <summary>
    /// The player. Events are raised on the thread that called Init() (through its
    /// SynchronizationContext) when there is one, else on the thread that caused them.
    /// </summary>
    public class MediaManagerImplementation : IMediaManager
    {
        private static readonly TimeSpan ReportInterval = TimeSpan.FromSeconds(1);
        private readonly object _lock = new object();
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private readonly MediaQueue _queue = new MediaQueue();
        private readonly Timer _timer;
        private SynchronizationContext _context;
        private MediaPlayerState _state = MediaPlayerState.Stopped;
        private TimeSpan _basePosition;
        private TimeSpan _baseTime;
        private TimeSpan _previousPosition;
        private float _speed = 1;
        private int _loads;

        /// <summary>
        /// Creates a stopped player with an empty queue.
        /// </summary>
        public MediaManagerImplementation()
        {
            _timer = new Timer(_ => OnTick());
        }

        /// <inheritdoc/>
        public event StateChangedEventHandler StateChanged;

        /// <inheritdoc/>
        public event MediaItemFinishedEventHandler MediaItemFinished;

        /// <inheritdoc/>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <inheritdoc/>
        public IMediaExtractor Extractor { get; } = new MediaExtractor();

        /// <inheritdoc/>
        public IMediaQueue Queue => _queue;

        /// <inheritdoc/>
        public TimeSpan StepSizeForward { get; set; } = TimeSpan.FromSeconds(10);

        /// <inheritdoc/>
        public TimeSpan StepSizeBackward { get; set; } = TimeSpan.FromSeconds(10);

        /// <inheritdoc/>
        public MediaPlayerState State
        {
            get
            {
                lock (_lock)
                {
                    return _state;
                }
            }
        }

        /// <inheritdoc/>
        public TimeSpan Position
        {
            get
            {
                lock (_lock)
                {
                    return CurrentPosition();
                }
            }
        }

        /// <summary>
        /// The position last reported through PropertyChanged.
        /// </summary>
        public TimeSpan PreviousPosition
        {
            get
            {
                lock (_lock)
                {
                    return _previousPosition;
                }
            }
        }

        /// <inheritdoc/>
        public float Speed
        {
            get
            {
                lock (_lock)
                {
                    return _speed;
                }
            }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "Speed must be above zero.");
                }
                lock (_lock)
                {
                    if (_speed == value)
                    {
                        return;
                    }
                    Rebase(CurrentPosition());
                    _speed = value;
                    Schedule();
                }
                Raise(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Speed))));
            }
        }

        /// <summary>
        /// Hook for the stand-in phone: the app's process ended, and its player with it. The player stops
        /// without an event, empties its queue and drops every handler, as a new process finds it. Not a
        /// member of the real library.
        /// </summary>
        public void EndProcess()
        {
            lock (_lock)
            {
                StateChanged = null;
                MediaItemFinished = null;
                PropertyChanged = null;
                _loads++;
                _queue.Clear();
                _speed = 1;
                _previousPosition = TimeSpan.Zero;
                ChangeState(MediaPlayerState.Stopped, TimeSpan.Zero);
            }
        }

        /// <inheritdoc/>
        public void Init()
        {
            _context = SynchronizationContext.Current;
        }

        /// <inheritdoc/>
        public Task<IMediaItem> Play(string uri)
        {
            if (string.IsNullOrWhiteSpace(uri))
            {
                throw new ArgumentNullException(nameof(uri));
            }
            return Play(new MediaItem(uri));
        }

        /// <inheritdoc/>
        public async Task<IMediaItem> Play(IMediaItem mediaItem)
        {
            if (mediaItem == null)
            {
                throw new ArgumentNullException(nameof(mediaItem));
            }
            int load;
            lock (_lock)
            {
                _queue.Clear();
                _queue.Add(mediaItem);
                _queue.CurrentIndex = 0;
                load = ++_loads;
            }
            await Start(mediaItem, load).ConfigureAwait(false);
            return mediaItem;
        }

        /// <inheritdoc/>
        public Task Play()
        {
            lock (_lock)
            {
                if (_queue.Current == null || _state == MediaPlayerState.Playing || _state == MediaPlayerState.Loading)
                {
                    return Task.CompletedTask;
                }
                var duration = _queue.Current.Duration;
                var from = duration > TimeSpan.Zero && _basePosition >= duration ? TimeSpan.Zero : _basePosition;
                ChangeState(MediaPlayerState.Playing, from);
            }
            RaiseState(MediaPlayerState.Playing);
            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public Task Pause()
        {
            lock (_lock)
            {
                if (_state != MediaPlayerState.Playing && _state != MediaPlayerState.Buffering && _state != MediaPlayerState.Loading)
                {
                    return Task.CompletedTask;
                }
                ChangeState(MediaPlayerState.Paused, CurrentPosition());
            }
            RaiseState(MediaPlayerState.Paused);
            ReportPosition();
            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public Task Stop()
        {
            bool changed;
            lock (_lock)
            {
                _loads++;
                changed = ChangeState(MediaPlayerState.Stopped, TimeSpan.Zero);
            }
            if (changed)
            {
                RaiseState(MediaPlayerState.Stopped);
            }
            ReportPosition();
            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public Task SeekTo(TimeSpan position)
        {
            lock (_lock)
            {
                var duration = _queue.Current?.Duration ?? TimeSpan.Zero;
                if (position < TimeSpan.Zero)
                {
                    position = TimeSpan.Zero;
                }
                if (duration > TimeSpan.Zero && position > duration)
                {
                    position = duration;
                }
                Rebase(position);
                Schedule();
            }
            ReportPosition();
            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public Task StepForward() => SeekTo(Position + StepSizeForward);

        /// <inheritdoc/>
        public Task StepBackward() => SeekTo(Position - StepSizeBackward);

        /// <summary>
        /// Loads <paramref name="mediaItem"/> (reads its metadata when not yet read), then plays it
        /// from the start unless another load, a pause or a stop came in between.
        /// </summary>
        private async Task Start(IMediaItem mediaItem, int load)
        {
            bool changed;
            lock (_lock)
            {
                changed = ChangeState(MediaPlayerState.Loading, TimeSpan.Zero);
            }
            if (changed)
            {
                RaiseState(MediaPlayerState.Loading);
            }
            ReportPosition();
            if (!mediaItem.IsMetadataExtracted)
            {
                await Extractor.UpdateMediaItem(mediaItem).ConfigureAwait(false);
            }
            lock (_lock)
            {
                if (load != _loads || _state != MediaPlayerState.Loading)
                {
                    return;
                }
                ChangeState(MediaPlayerState.Playing, _basePosition);
            }
            RaiseState(MediaPlayerState.Playing);
        }

        /// <summary>
        /// Timer: reports the position, or ends the item when it has played to its duration and
        /// goes on with the next queued item.
        /// </summary>
        private void OnTick()
        {
            IMediaItem finished = null;
            IMediaItem next = null;
            var load = 0;
            lock (_lock)
            {
                if (_state != MediaPlayerState.Playing)
                {
                    return;
                }
                var duration = _queue.Current?.Duration ?? TimeSpan.Zero;
                if (duration > TimeSpan.Zero && CurrentPosition() >= duration)
                {
                    finished = _queue.Current;
                    ChangeState(MediaPlayerState.Stopped, duration);
                    if (_queue.CurrentIndex + 1 < _queue.Count)
                    {
                        _queue.CurrentIndex++;
                        next = _queue.Current;
                        load = ++_loads;
                    }
                }
                else
                {
                    Schedule();
                }
            }
            ReportPosition();
            if (finished == null)
            {
                return;
            }
            RaiseState(MediaPlayerState.Stopped);
            Raise(() => MediaItemFinished?.Invoke(this, new MediaItemEventArgs(finished)));
            if (next != null)
            {
                _ = Start(next, load);
            }
        }

        /// <summary>
        /// Moves to <paramref name="state"/> at <paramref name="position"/>; false when the state
        /// was already that. Callers hold the lock and then call RaiseState when it changed.
        /// </summary>
        private bool ChangeState(MediaPlayerState state, TimeSpan position)
        {
            var changed = _state != state;
            _state = state;
            Rebase(position);
            Schedule();
            return changed;
        }

        /// <summary>
        /// Raises StateChanged and PropertyChanged("State") for <paramref name="state"/>.
        /// </summary>
        private void RaiseState(MediaPlayerState state)
        {
            Raise(() => StateChanged?.Invoke(this, new StateChangedEventArgs(state)));
            Raise(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(State))));
        }

        /// <summary>
        /// Raises PropertyChanged("PreviousPosition") when the position moved since the last report.
        /// </summary>
        private void ReportPosition()
        {
            lock (_lock)
            {
                var position = CurrentPosition();
                if (position == _previousPosition)
                {
                    return;
                }
                _previousPosition = position;
            }
            Raise(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PreviousPosition))));
        }

        /// <summary>
        /// Position now: the base plus the time played since, at the current speed, capped at the
        /// duration. Callers hold the lock.
        /// </summary>
        private TimeSpan CurrentPosition()
        {
            if (_state != MediaPlayerState.Playing)
            {
                return _basePosition;
            }
            var position = _basePosition + TimeSpan.FromTicks((long)((_clock.Elapsed - _baseTime).Ticks * (double)_speed));
            var duration = _queue.Current?.Duration ?? TimeSpan.Zero;
            return duration > TimeSpan.Zero && position > duration ? duration : position;
        }

        /// <summary>
        /// Restarts the position count from <paramref name="position"/> now. Callers hold the lock.
        /// </summary>
        private void Rebase(TimeSpan position)
        {
            _basePosition = position;
            _baseTime = _clock.Elapsed;
        }

        /// <summary>
        /// Sets the timer to the next report or the end of the item, whichever is sooner, while
        /// playing; stops it otherwise. Callers hold the lock.
        /// </summary>
        private void Schedule()
        {
            if (_state != MediaPlayerState.Playing)
            {
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
                return;
            }
            var due = ReportInterval;
            var duration = _queue.Current?.Duration ?? TimeSpan.Zero;
            if (duration > TimeSpan.Zero)
            {
                var left = TimeSpan.FromTicks((long)((duration - CurrentPosition()).Ticks / (double)_speed));
                if (left < due)
                {
                    due = left < TimeSpan.Zero ? TimeSpan.Zero : left;
                }
            }
            _timer.Change(due, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Runs <paramref name="raise"/> on the Init() thread's context, inline when already there
        /// or when there is none.
        /// </summary>
        private void Raise(Action raise)
        {
            var context = _context;
            if (context == null || SynchronizationContext.Current == context)
            {
                raise();
            }
            else
            {
                context.Post(_ => raise(), null);
            }
        }
    }
}
