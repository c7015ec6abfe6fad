/*
 * Wraps Xamarin.Essentials connectivity in a singleton. Once StartListening is called, it turns
 * each platform connectivity change into an OnInternetConnectionChanged event that carries a
 * connected flag and a localized message, and it logs changes that leave the device online.
 */
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Resources;
using System;
using Xamarin.Essentials;

namespace DeliverynoteOnGlass.Service
{
    public class ConnectionManager : IConnectionManager
    {
        private static ConnectionManager _Instance;
        public static ConnectionManager Instance => _Instance ?? (_Instance = new ConnectionManager());
        /// <summary>
        /// Full and constrained internet both count as connected, read fresh from Connectivity on
        /// each access.
        /// </summary>
        public bool IsConnectedToInternet => Connectivity.NetworkAccess == NetworkAccess.Internet ||
                                             Connectivity.NetworkAccess == NetworkAccess.ConstrainedInternet;
        public event EventHandler<InternetConnectionChangedEventArgs> OnInternetConnectionChanged;
        private ConnectionManager()
        {
        }

        private bool _IsListening;
        public void StartListening()
        {
            // The guard keeps repeated calls from subscribing twice, which would raise every
            // change twice.
            if (_IsListening) return;

            _IsListening = true;
            Connectivity.ConnectivityChanged += OnConnectivityChanged;
        }
        public void StopListening()
        {
            _IsListening = false;
            // Removing a handler that is not subscribed has no effect, so repeated calls do
            // nothing.
            Connectivity.ConnectivityChanged -= OnConnectivityChanged;
        }

        private void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            var networkAccess = e.NetworkAccess;
            // The flag comes from the current Connectivity state, not from the event's own value.
            OnInternetConnectionChanged?.Invoke(this,
                IsConnectedToInternet
                    ? new InternetConnectionChangedEventArgs(true, AppResources.InternetConnectionOn)
                    : new InternetConnectionChangedEventArgs(false, AppResources.InternetConnectionOff));

            // Only changes to an online state are logged, so the logged value is always true.
            if(IsConnectedToInternet)
            {
                MagicLogger.Instance.LogInfo($"ConnectivityChanged {IsConnectedToInternet}", nameof(OnConnectivityChanged))
                .SafeFireAndForget();
            }

        }

    }
}
