/*
 * Contract for internet connectivity: a current connected flag and a change event, with listening
 * started and stopped explicitly.
 */
using System;
using System.Net.NetworkInformation;

using DeliverynoteOnGlass.Args;

namespace DeliverynoteOnGlass.Service
{
    public interface IConnectionManager
    {
        event EventHandler<InternetConnectionChangedEventArgs>
        OnInternetConnectionChanged;

        bool IsConnectedToInternet { get; }

        void StartListening();

        void StopListening();
    }
}
