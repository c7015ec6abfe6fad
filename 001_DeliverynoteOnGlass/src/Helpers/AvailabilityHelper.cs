/*
 * Holds one shared availability state for the app and combines internet connectivity and backend
 * reachability into the single bindable IsConnectedToTheBackend flag. Init must be called with the
 * connection and login managers before the flags mean anything. It copies their current states and
 * then subscribes to their change events. Each change updates the matching flag and raises
 * PropertyChanged for IsConnectedToTheBackend only. The two image flags are plain bindable
 * switches, and ShowProfileImage also depends on the login manager's logged-in state.
 */
using DeliverynoteOnGlass.Args; 
using DeliverynoteOnGlass.Service; 
using System.ComponentModel; 
 
namespace DeliverynoteOnGlass.Helpers 
{ 
    public class AvailabilityHelper : INotifyPropertyChanged 
    { 
        private static AvailabilityHelper _instance; 
 
        private ConnectionManager _connectionManager; 
        private ILoginManager _loginManager; 
 
        public event PropertyChangedEventHandler PropertyChanged; 
 
        bool _showFenronixImage; 
        bool _showProfileImage; 
 
        private AvailabilityHelper() 
        { 
 
        } 
         
        /// <summary>
        /// Reads loginManager's backend state before storing it in _loginManager. Each call adds
        /// another pair of event handlers, so calling it twice makes every change raise the
        /// notification twice.
        /// </summary>
        public void Init(ConnectionManager connectionManager, ILoginManager loginManager) 
        { 
            this._connectionManager = connectionManager; 
            IsInternetConnectionAvailable = connectionManager.IsConnectedToInternet; 
            IsBackendConnectionAvailable = loginManager.IsBackendAvailable; 
             
            _connectionManager.OnInternetConnectionChanged += (s, e) => 
            { 
                IsInternetConnectionAvailable = e.IsConnected; 
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsConnectedToTheBackend))); 
            }; 
             
            _loginManager = loginManager; 
             
            _loginManager.OnBackendAvailabilityChanged += (s, e) => 
            { 
                IsBackendConnectionAvailable = e; 
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsConnectedToTheBackend))); 
            }; 
             
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsConnectedToTheBackend))); 
        } 
         
        /// <summary>
        /// Created lazily on first access through ??=, with no locking.
        /// </summary>
        public static AvailabilityHelper Instance => _instance ??= new AvailabilityHelper(); 
         
        public bool IsBackendConnectionAvailable { get; private set; } 
        public bool IsInternetConnectionAvailable { get; private set; } 
         
        public bool ShowFenronixImage 
        { 
            get => _showFenronixImage; 
            set 
            { 
                _showFenronixImage = value; 
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ShowFenronixImage))); 
            } 
        } 
         
        public bool ShowProfileImage 
        { 
            get => _showProfileImage; 
            set 
            { 
                // Before Init has run, the assigned value is dropped and the field keeps its old
                // value, but the change notification is still raised.
                if (_loginManager != null) 
                { 
                    // The flag stays false while no user is logged in on the app, even if true is
                    // assigned.
                    _showProfileImage = value && _loginManager.IsUserLoggedInOnApp; 
                } 
 
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ShowProfileImage))); 
            } 
        } 
 
        /// <summary>
        /// True only when both flags are true. For example, internet up but backend down gives
        /// false.
        /// </summary>
        public bool IsConnectedToTheBackend => IsBackendConnectionAvailable && IsInternetConnectionAvailable; 
    } 
}
