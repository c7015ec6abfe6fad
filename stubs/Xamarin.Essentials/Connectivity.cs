// Stand-in for Xamarin.Essentials Connectivity: reports this machine's network state; the host can change it.
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        private static NetworkAccess? _override;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>Internet while any interface is up (the backend is on 127.0.0.1, so loopback counts), else None; or what the host set.</summary>
        public static NetworkAccess NetworkAccess => _override ??
            (NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up) ? NetworkAccess.Internet : NetworkAccess.None);

        /// <summary>Sets the state the app sees (null: this machine's again) and raises ConnectivityChanged when it changed.</summary>
        public static void SetNetworkAccess(NetworkAccess? access)
        {
            var before = NetworkAccess;
            _override = access;

            if (NetworkAccess != before)
                ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(NetworkAccess));
        }
    }
}
