// Stand-in for the Android main looper (not usable on this platform): the one UI thread of the headless phone, a
// SynchronizationContext that runs posted work in order and records what throws. A file transfer's progress reports,
// and the work they set off, go on as on a phone without keeping the loop busy.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.Headless
{
    /// <summary>
    /// The UI thread: runs posted work one item at a time, in order, with itself as SynchronizationContext.
    /// </summary>
    public sealed class MainLoop : SynchronizationContext
    {
        private static readonly Lazy<MainLoop> _main = new Lazy<MainLoop>(() => new MainLoop());
        private static readonly AsyncLocal<bool> _fromTransfer = new AsyncLocal<bool>();
        private readonly BlockingCollection<(SendOrPostCallback Callback, object State, bool Transfer)> _queue = new BlockingCollection<(SendOrPostCallback, object, bool)>();
        private readonly List<Exception> _errors = new List<Exception>();
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private readonly Thread _thread;
        private int _work;
        private long _lastWorkMs;

        private MainLoop()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        /// <summary>
        /// How long a caller waits for the UI thread before it counts as not responding.
        /// </summary>
        public static readonly TimeSpan NotRespondingAfter = TimeSpan.FromSeconds(60);

        /// <summary>
        /// Gets the UI loop of the process (started on first use).
        /// </summary>
        public static MainLoop Main => _main.Value;

        /// <summary>
        /// Gets a value indicating whether the caller runs on the UI thread.
        /// </summary>
        public bool IsLoopThread => Thread.CurrentThread == _thread;

        /// <summary>
        /// Gets a value indicating whether work is queued or running (other than a file transfer's progress).
        /// </summary>
        public bool IsBusy => Volatile.Read(ref _work) > 0;

        /// <summary>
        /// Gets the time since the last work item (other than a file transfer's progress) finished.
        /// </summary>
        public TimeSpan SinceLastWork => TimeSpan.FromMilliseconds(_clock.ElapsedMilliseconds - Interlocked.Read(ref _lastWorkMs));

        /// <summary>
        /// Queues work.
        /// </summary>
        /// <param name="d">The callback.</param>
        /// <param name="state">Its state.</param>
        public override void Post(SendOrPostCallback d, object state)
        {
            // A download's progress report (WebClient posts it here) and what its handlers post in turn.
            var transfer = state is System.ComponentModel.ProgressChangedEventArgs || _fromTransfer.Value;
            if (!transfer)
            {
                Interlocked.Increment(ref _work);
            }

            _queue.Add((d, state, transfer));
        }

        /// <summary>
        /// Runs work on the UI thread and waits for it.
        /// </summary>
        /// <param name="d">The callback.</param>
        /// <param name="state">Its state.</param>
        public override void Send(SendOrPostCallback d, object state)
        {
            Invoke(() => d(state));
        }

        /// <inheritdoc/>
        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        /// <summary>
        /// Queues work.
        /// </summary>
        /// <param name="action">The work.</param>
        public void Post(Action action)
        {
            Post(_ => action(), null);
        }

        /// <summary>
        /// Runs work on the UI thread and waits for it (at most <see cref="NotRespondingAfter"/>); an
        /// exception it throws is thrown here.
        /// </summary>
        /// <param name="action">The work.</param>
        public void Invoke(Action action)
        {
            Invoke<object>(() =>
            {
                action();
                return null;
            });
        }

        /// <summary>
        /// Runs work on the UI thread and returns its result (waiting at most <see cref="NotRespondingAfter"/>);
        /// an exception it throws is thrown here.
        /// </summary>
        /// <typeparam name="T">The result type.</typeparam>
        /// <param name="func">The work.</param>
        /// <returns>The result.</returns>
        public T Invoke<T>(Func<T> func)
        {
            if (IsLoopThread)
            {
                return func();
            }

            T result = default;
            Exception error = null;
            var done = new ManualResetEventSlim();
            Post(_ =>
            {
                try
                {
                    result = func();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    done.Set();
                }
            }, null);
            if (!done.Wait(NotRespondingAfter))
            {
                throw new TimeoutException("The UI thread did not respond within " + NotRespondingAfter.TotalSeconds + " s (application not responding)");
            }

            if (error != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            }

            return result;
        }

        /// <summary>
        /// Returns and forgets the exceptions that work items threw (on Android these would crash the app).
        /// </summary>
        /// <returns>The exceptions, oldest first.</returns>
        public IReadOnlyList<Exception> TakeErrors()
        {
            lock (_errors)
            {
                var taken = _errors.ToArray();
                _errors.Clear();
                return taken;
            }
        }

        private void Run()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state, transfer) in _queue.GetConsumingEnumerable())
            {
                _fromTransfer.Value = transfer;
                try
                {
                    callback(state);
                }
                catch (Exception ex)
                {
                    lock (_errors)
                    {
                        _errors.Add(ex);
                    }
                }
                finally
                {
                    if (!transfer)
                    {
                        Interlocked.Exchange(ref _lastWorkMs, _clock.ElapsedMilliseconds);
                        Interlocked.Decrement(ref _work);
                    }
                }
            }
        }
    }
}
