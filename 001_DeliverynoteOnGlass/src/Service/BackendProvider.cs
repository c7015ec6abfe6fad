/*
 * Keeps the app's current backend choice in a singleton that is created on first access. Init
 * reads the saved address from preferences and maps it to one of the fixed BackendItem instances.
 * SetBaseRoute switches to another item: it clears the local data store when the address differs,
 * raises change notifications and saves the new address. Derived properties turn the current item
 * into a header color, a short label and environment flags.
 */
using System.ComponentModel;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Extensions;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Service
{
    public class BackendProvider : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private const string SAVED_ROUTE = "SavedRoute";
        private static BackendProvider _instance;
        private string _lastRoute;
        /// <summary>
        /// Until Init replaces it, this holds the PreferencesService created in the constructor.
        /// </summary>
        private IPreferences _preferences;

        private BackendProvider()
        {
            _preferences = new PreferencesService();            
        }

        /// <summary>
        /// This must run before SetBaseRoute, which reads _lastRoute. Until then ApiBaseRoute is
        /// null and the color falls to the accent branch.
        /// </summary>
        public void Init(IPreferences preferences)
        {
            _preferences = preferences;

            // With nothing saved, the productive address is the default, so a first start lands on
            // the productive backend.
            _lastRoute = _preferences.GetPreferences(SAVED_ROUTE, BackendItem.FenronixProductive.Uri);
            ApiBaseRoute = BackendItem.Parse(_lastRoute);
        }

        public static BackendProvider Instance => _instance ?? (_instance = new BackendProvider());

        public BackendItem ApiBaseRoute { get; private set; }

        /// <summary>
        /// Productive uses the header resource color, DEV and UAT use fixed colors, and any other
        /// item, such as local or SelsaVio, uses the accent resource.
        /// </summary>
        public Color BackGroundColor
        {
            get
            {
                if (ApiBaseRoute == BackendItem.FenronixProductive)
                    return (Color)Application.Current.Resources["HeaderBackgroundColor"];
                else if (ApiBaseRoute == BackendItem.FenronixDEV)
                    return Color.IndianRed;
                else if (ApiBaseRoute == BackendItem.FenronixUAT)
                    return Color.SkyBlue;
                else
                    return (Color)Application.Current.Resources["AccentColor"];
            }
        }

        /// <summary>
        /// This is static and reads through Instance. The productive backend yields an empty label,
        /// so only other backends show a tag.
        /// </summary>
        public static string BackendInfo
        {
            get
            {
                if (Instance.ApiBaseRoute == BackendItem.FenronixProductive)
                    return "";
                else if (Instance.ApiBaseRoute == BackendItem.FenronixUAT)
                    return "UAT";
                else if (Instance.ApiBaseRoute == BackendItem.FenronixDEV)
                    return "DEV";
                else
                    return "connected to unkown backend";
            }
        }

        /// <summary>
        /// These flags, like every comparison here, test reference identity, so they match only the
        /// shared static items that Parse returns.
        /// </summary>
        public bool IsProductive => ApiBaseRoute == BackendItem.FenronixProductive;
        public bool IsDev => ApiBaseRoute == BackendItem.FenronixDEV;
        public bool IsUat => ApiBaseRoute == BackendItem.FenronixUAT;
        public void SetBaseRoute(BackendItem backendItem)
        {
            // A differing address deletes the local data left by the previous backend; choosing
            // the same route keeps it. The deletion is not awaited, so it runs alongside the steps
            // below.
            if (_lastRoute.ToLower() != backendItem.Uri)
            {
                ContentManager.Instance.DeleteLocalDataStore(AppManager.Instance).SafeFireAndForget();
            }

            ApiBaseRoute = backendItem;
            // Only the color and label raise notifications; the Is flags raise none.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BackGroundColor)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BackendInfo)));
            // The saved address is what the next Init reads back.
            _preferences.SetPreferences(SAVED_ROUTE, backendItem.Uri);
            _lastRoute = backendItem.Uri;

            MagicLogger.Instance.LogInfo("BackendProvider - Set route " + backendItem.Uri, nameof(SetBaseRoute)).SafeFireAndForget();
        }
    }

    /// <summary>
    /// There is no Equals override, so two items with the same Uri are still distinct unless they
    /// are the same static instance.
    /// </summary>
    public sealed class BackendItem
    {
        public string Uri { get; }

        public BackendItem(string uri)
            => (Uri) = (uri);

        public static BackendItem FenronixProductive = new BackendItem("https://prod.backend.example");
        public static BackendItem FenronixUAT = new BackendItem("https://uat.backend.example");
        public static BackendItem FenronixDEV = new BackendItem("https://dev.backend.example");
        // The local backend's address is a setting; unset, it is the emulator's address of the developer's machine.
        public static BackendItem LocalHostBackend = new BackendItem(Xamarin.Essentials.Preferences.Get("LocalBackend", "https://10.0.2.2:5001"));
        public static BackendItem SelsaVio = new BackendItem("https://192.168.100.181:5001");

        /// <summary>
        /// The match is exact and case-sensitive. Any address that matches no other item, including
        /// an edited or stale one, yields FenronixProductive.
        /// </summary>
        public static BackendItem Parse(string uri)
        {
            if (uri.Equals(BackendItem.FenronixDEV.Uri))
                return BackendItem.FenronixDEV;
            else if (uri.Equals(BackendItem.FenronixUAT.Uri))
                return BackendItem.FenronixUAT;
            else if (uri.Equals(BackendItem.LocalHostBackend.Uri))
                return BackendItem.LocalHostBackend;
            else if (uri.Equals(BackendItem.SelsaVio.Uri))
                return BackendItem.SelsaVio;
            else
                return BackendItem.FenronixProductive;
        }
    }
}
