// Stand-in for Xamarin.Essentials.Connectivity (not usable on this platform): the phone's network
// state, switched by the stand-in phone through SetNetworkAccess (offline/online).
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// How far the phone can reach.
    /// </summary>
    public enum NetworkAccess
    {
        /// <summary>State not known.</summary>
        Unknown,

        /// <summary>No network.</summary>
        None,

        /// <summary>Internet reachable.</summary>
        Internet
    }

    /// <summary>
    /// Carries the network access after a change.
    /// </summary>
    public class ConnectivityChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for a change to <paramref name="access"/>.
        /// </summary>
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        /// <summary>
        /// The network access now.
        /// </summary>
        public NetworkAccess NetworkAccess { get; }
    }

    /// <summary>
    /// The phone's network state. It starts online.
    /// </summary>
    public static class Connectivity
    {
        private static readonly object _lock = new object();
        private static NetworkAccess _networkAccess = NetworkAccess.Internet;
        private static EventHandler<ConnectivityChangedEventArgs> _connectivityChanged;

        /// <summary>
        /// Raised on the caller of <see cref="SetNetworkAccess"/> when the access changes.
        /// </summary>
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add
            {
                lock (_lock)
                {
                    _connectivityChanged += value;
                }
            }
            remove
            {
                lock (_lock)
                {
                    _connectivityChanged -= value;
                }
            }
        }

        /// <summary>
        /// The current network access.
        /// </summary>
        public static NetworkAccess NetworkAccess
        {
            get
            {
                lock (_lock)
                {
                    return _networkAccess;
                }
            }
        }

        /// <summary>
        /// Hook for the stand-in phone: switches the network (None = offline, Internet = online)
        /// and raises <see cref="ConnectivityChanged"/> when that changes the access.
        /// Not a member of the real library.
        /// </summary>
        public static void SetNetworkAccess(NetworkAccess access)
        {
            EventHandler<ConnectivityChangedEventArgs> handlers;
            lock (_lock)
            {
                if (_networkAccess == access)
                {
                    return;
                }
                _networkAccess = access;
                handlers = _connectivityChanged;
            }
            handlers?.Invoke(null, new ConnectivityChangedEventArgs(access));
        }

        /// <summary>
        /// Hook for the stand-in phone: the app's process ended, and its handlers with it; the network
        /// stays as it is. Not a member of the real library.
        /// </summary>
        public static void EndProcess()
        {
            lock (_lock)
            {
                _connectivityChanged = null;
            }
        }

        /// <summary>
        /// Drops every handler and turns the network back on without an event (used by
        /// <see cref="DeviceActions.Reset"/>).
        /// </summary>
        internal static void Clear()
        {
            lock (_lock)
            {
                _connectivityChanged = null;
                _networkAccess = NetworkAccess.Internet;
            }
        }
    }
}
