/*
 * Immutable event data reporting whether a connection is present, with a message; the constructor
 * fixes both values.
 */
using System;

namespace DeliverynoteOnGlass.Args
{
    public class InternetConnectionChangedEventArgs : EventArgs
    {
        public InternetConnectionChangedEventArgs(bool isConnected, string message)
        {
            this.IsConnected = isConnected;
            this.Message = message;
        }

        public bool IsConnected { get; }

        public string Message { get; }
    }
}
