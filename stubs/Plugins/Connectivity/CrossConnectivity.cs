// Stand-in for Plugin.Connectivity (CrossConnectivity, Abstractions.IConnectivity): answers from
// the Xamarin.Essentials stand-in's network state, so both agree when the phone goes offline.
using System;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    /// <summary>
    /// Network state.
    /// </summary>
    public interface IConnectivity
    {
        /// <summary>True when the internet is reachable.</summary>
        bool IsConnected { get; }
    }
}

namespace Plugin.Connectivity
{
    /// <summary>
    /// Gives the network state.
    /// </summary>
    public static class CrossConnectivity
    {
        private static readonly Lazy<IConnectivity> _current = new Lazy<IConnectivity>(() => new ConnectivityImplementation());

        /// <summary>
        /// The network state.
        /// </summary>
        public static IConnectivity Current => _current.Value;
    }

    /// <summary>
    /// Network state read from Xamarin.Essentials.Connectivity.
    /// </summary>
    public class ConnectivityImplementation : IConnectivity
    {
        /// <inheritdoc/>
        public bool IsConnected => Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet;
    }
}
