// Stand-in for Xamarin.Essentials.MainThread (not usable on this platform): forwards to the one
// UI loop of the headless Xamarin.Forms platform.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Runs code on the UI thread.
    /// </summary>
    public static class MainThread
    {
        /// <summary>
        /// True on the UI thread.
        /// </summary>
        public static bool IsMainThread => !Xamarin.Forms.Device.IsInvokeRequired;

        /// <summary>
        /// Runs <paramref name="action"/> now when on the UI thread, otherwise queues it there.
        /// </summary>
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread)
            {
                action();
            }
            else
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
            }
        }
    }
}
