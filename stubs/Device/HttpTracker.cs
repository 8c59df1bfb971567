// Stand-in for an Android phone and its user (stubs/Device): counts HTTP requests in flight (from the HttpClient
// diagnostics events), so the phone can wait until the app's network calls have answered. Audio file downloads go on
// as on a phone and are not waited for.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace HeadlessPhone
{
    /// <summary>
    /// Counts the HTTP requests in flight in the process.
    /// </summary>
    internal sealed class HttpTracker : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private static readonly HttpTracker _instance = new HttpTracker();
        private static readonly Stopwatch _clock = Stopwatch.StartNew();
        private int _inFlight;
        private long _lastEventMs = -60000;

        static HttpTracker()
        {
            DiagnosticListener.AllListeners.Subscribe(_instance);
        }

        /// <summary>
        /// Gets the number of requests sent and not yet answered.
        /// </summary>
        public static int InFlight => Volatile.Read(ref _instance._inFlight);

        /// <summary>
        /// Gets the requests the app has sent, as "METHOD url", oldest first.
        /// </summary>
        public static System.Collections.Concurrent.ConcurrentQueue<string> Requests { get; } = new System.Collections.Concurrent.ConcurrentQueue<string>();

        /// <summary>
        /// Gets the time since a request was last sent or answered (its body is read after the answer).
        /// </summary>
        public static TimeSpan SinceLastEvent => TimeSpan.FromMilliseconds(_clock.ElapsedMilliseconds - Interlocked.Read(ref _instance._lastEventMs));

        /// <inheritdoc/>
        public void OnNext(DiagnosticListener value)
        {
            if (value.Name == "HttpHandlerDiagnosticListener")
            {
                value.Subscribe(this);
            }
        }

        /// <inheritdoc/>
        public void OnNext(KeyValuePair<string, object> value)
        {
            var request = value.Value?.GetType().GetProperty("Request")?.GetValue(value.Value) as System.Net.Http.HttpRequestMessage;
            if (value.Key == "System.Net.Http.HttpRequestOut.Start" && request != null)
            {
                Requests.Enqueue(request.Method + " " + request.RequestUri);
            }

            if (System.IO.Path.GetExtension(request?.RequestUri?.AbsolutePath) is ".wav" or ".mp3" && request.Headers.Range == null)
            {
                // A whole audio file: a download (a player reads only ranges of it).
                return;
            }

            if (value.Key == "System.Net.Http.HttpRequestOut.Start")
            {
                Interlocked.Increment(ref _inFlight);
                Interlocked.Exchange(ref _lastEventMs, _clock.ElapsedMilliseconds);
            }
            else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                Interlocked.Decrement(ref _inFlight);
                Interlocked.Exchange(ref _lastEventMs, _clock.ElapsedMilliseconds);
            }
        }

        /// <inheritdoc/>
        public void OnCompleted()
        {
        }

        /// <inheritdoc/>
        public void OnError(Exception error)
        {
        }
    }
}
