/*
 * Wraps WebClient's event-based DownloadFileAsync in an awaitable task that reports progress as
 * (bytes received, percent, total bytes) tuples.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Threading.Tasks;

namespace NorveLix.Services
{
    public static class WebClientExtensios
    {
        public static async Task DownloadFileTaskAsync(
        this WebClient webClient, Uri address, string fileName, IProgress<Tuple<long, int, long>> progress)
        {
            // The completion source doubles as the download's user-state token, so each handler
            // can tell this download's events from others on the same WebClient.
            var tcs = new TaskCompletionSource<object>(address);

            AsyncCompletedEventHandler completedHandler = (cs, ce) =>
            {
                if (ce.UserState == tcs)
                {
                    // A download error is rethrown by the await below, and cancellation surfaces
                    // as TaskCanceledException.
                    if (ce.Error != null)
                        tcs.TrySetException(ce.Error);
                    else if (ce.Cancelled)
                        tcs.TrySetCanceled();
                    else
                        tcs.TrySetResult(null);
                }
            };

            DownloadProgressChangedEventHandler progressChangedHandler = (ps, pe) =>
            {
                if (pe.UserState == tcs)
                {
                    progress.Report(Tuple.Create(pe.BytesReceived, pe.ProgressPercentage, pe.TotalBytesToReceive));
                }
            };

            try
            {
                // Handlers are attached before the download starts so no early event is missed.
                webClient.DownloadFileCompleted += completedHandler;
                webClient.DownloadProgressChanged += progressChangedHandler;

                webClient.DownloadFileAsync(address, fileName, tcs);

                await tcs.Task;
            }
            finally
            {
                // Detaching in finally, on success, error or cancellation alike, keeps handlers
                // from piling up on a reused WebClient.
                webClient.DownloadFileCompleted -= completedHandler;
                webClient.DownloadProgressChanged -= progressChangedHandler;
            }
        }
    }
}
