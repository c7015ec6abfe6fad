/*
 * The App class builds the app's shared services, wires their events, and drives the app's
 * lifecycle. The constructor creates the device id, then the backend, logging, theme,
 * localization, login, REST and sync services, and subscribes to their events. Logging in starts
 * the keep-sync timer and sets the log level; logging out stops the timer. Language and theme
 * changes rebuild the page stack, and an exceeded refresh token logs the user out. OnStart shows
 * the login page and logs in a remembered user, OnResume and OnSleep start and stop SignalR and
 * the sync timer, and a long press on a logo switches the backend.
 */
#region

using System;
using System.Diagnostics;
using System.Linq;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Localization;
using DeliverynoteOnGlass.Localization.Interfaces;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.Views.Droid;
using DeliverynoteOnGlass.Views.IOS;
using DeliverynoteOnGlass.Views.Shared;
using Serilog.Events;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Application = Xamarin.Forms.Application;
using Device = Xamarin.Forms.Device;

#endregion

namespace DeliverynoteOnGlass
{
    public partial class App : Xamarin.Forms.Application
    {
        #region Properties

        /// <summary>
        /// Holds the per-install identifier; SetSystemId assigns it before any other constructor
        /// step runs.
        /// </summary>
        public static string SystemId { get; private set; }
        /// <summary>
        /// Read when a login succeeds to choose the minimum log level.
        /// </summary>
        public static string UserMail = null;

        public static object ParentWindow;
        public static IRestService RestService;
        public static AutomaticKeepSyncWorkaround KeepSyncWorkaround { get; private set; }

        /// <summary>
        /// Times presses on the two logos; ChangeBackend compares the elapsed time against 7000 ms.
        /// </summary>
        private readonly Stopwatch _pressWatcher;
        private readonly Stopwatch _pressWatcherK8s;

        #endregion

        #region Constructor

        /// <summary>
        /// The order of these steps matters: LocalizationManager must exist before LoginManager and
        /// RestService, which take it, and LoginManager and RestService must exist before Manager
        /// and KeepSyncWorkaround are built from them.
        /// </summary>
        public void IntApplication()
        {
            BackendProvider.Instance.Init(new PreferencesService());

            MagicLogger.Instance.Init(new EssentialDeviceInfo(), false);

            ThemeManager.Instance.InitializeSelectedTheme();
            ThemeManager.Instance.OnThemeChanged += OnThemeChanged;

            AvailabilityHelper.Instance.ShowFenronixImage = true;

            LocalizationManager = new LocalizationManager(new LanguageStorage(),
                new System.Collections.Generic.List<Localization.Enums.LanguageType>()
                {
                    Localization.Enums.LanguageType.German,
                    Localization.Enums.LanguageType.English,
                    Localization.Enums.LanguageType.France,
                    Localization.Enums.LanguageType.Bulgarian,
                    Localization.Enums.LanguageType.Spain,
                    Localization.Enums.LanguageType.Croatia,
                    Localization.Enums.LanguageType.Hungary,
                    Localization.Enums.LanguageType.Italian,
                    Localization.Enums.LanguageType.Poland,
                    Localization.Enums.LanguageType.Romania,
                    Localization.Enums.LanguageType.Turkey,
                    Localization.Enums.LanguageType.Czech,
                    Localization.Enums.LanguageType.Slovakia,
                    Localization.Enums.LanguageType.Netherlands,
                    Localization.Enums.LanguageType.Ukraine
                }
                , typeof(Resources.AppResources));
            LocalizationManager.LanguageChanged += LanguageChanged;

            LoginManager = new LoginManager(new PreferencesService(), LocalizationManager,
                ConnectionManager.Instance);

            RestService = new RestService(new HttpClientProvider(LocalizationManager), LoginManager,
                ConnectionManager.Instance);
            // When the backend rejects the refresh token, a logged-in user is logged out and sent
            // to a fresh login page. Nothing happens while the backend is unreachable or when no
            // user is logged in.
            RestService.RefreshTokenExceeds += (s, e) =>
            {
                if (!AvailabilityHelper.Instance.IsBackendConnectionAvailable)
                    return;
                if (LoginManager.IsUserLoggedInOnApp)
                    Xamarin.Forms.Device.InvokeOnMainThreadAsync(async () =>
                    {
                        await LoginManager.Logout();
                        MainPage = new NavigationPage(new LoginPage());
                    });
            };

            Manager = new Manager(RestService);
            KeepSyncWorkaround = new AutomaticKeepSyncWorkaround(
                LoginManager,
                ContentManager.Instance,
                RestService);
        }

        public App()
        {
            // Runs before the services are created, so SystemId is already set when they start.
            SetSystemId();

            InitializeComponent();

            // Creates LoginManager and RestService, which the SignalR setup and the login
            // subscription below depend on.
            IntApplication();

            // The stopwatches are created here because the fields are readonly.
            _pressWatcher = new Stopwatch();
            _pressWatcherK8s = new Stopwatch();

            // Version tracking is skipped when Xamarin.Essentials cannot identify the platform.
            if (DeviceInfo.Platform != DevicePlatform.Unknown)
                VersionTracking.Track();

            SignalRConnectionProvider.Instance.InitUrl(
                Routes.SignalR.V1_1.SignalRHub,
                RestService,
                LoginManager);

            // Each login starts the periodic sync and applies a per-user log level; each logout
            // stops the sync timer.
            LoginManager.OnLoginChanged += (sender, isLoggedIn) =>
            {
                if (isLoggedIn)
                {
                    KeepSyncWorkaround.StartTimer();
                    AvailabilityHelper.Instance.ShowProfileImage = LoginManager.IsUserLoggedInOnApp;

                    var logLevel = GetLogLevelFor(UserMail);
                    FenronixLoggingLevelSwitchHolder.Switch.MinimumLevel = logLevel;
                }
                else
                    KeepSyncWorkaround.StopTimer();
            };

            // Makes the Android window resize when the soft keyboard opens, rather than pan, so
            // input fields stay visible.
            Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>()
                .UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);
        }

        /// <summary>
        /// Addresses ending in "fenronix.example" get Debug logging; null and all other addresses
        /// get Information.
        /// </summary>
        private LogEventLevel GetLogLevelFor(string userMail)
        {
            return userMail != null && userMail.EndsWith("fenronix.example") 
                ? LogEventLevel.Debug 
                : LogEventLevel.Information;
        }

        #endregion

        #region Setter / Getter

        public static ILocalizationManager LocalizationManager { get; set; }
        public static ILoginManager LoginManager { get; set; }
        public static Manager Manager { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        ///     Creates a unique id so we can determine the uniqueness of the app.
        /// </summary>
        private void SetSystemId()
        {
            // The first run finds no stored value, creates a GUID and stores it under "my_id";
            // later runs reuse it. A stored empty string is also replaced.
            var myId = Preferences.Get("my_id", string.Empty);
            if (string.IsNullOrEmpty(myId))
            {
                myId = Guid.NewGuid().ToString();
                Preferences.Set("my_id", myId);
            }

            SystemId = myId;
        }

        /// <summary>
        ///     Gets the data from a bottom tabbed click.
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <returns>Returns true when routing should break, false when it can continue</returns>
        private bool RefreshData(object sender)
        {
            // Throws if sender is not a View. Returning false for views inside LoginPage or
            // ProfilePage lets the press handlers go on to time the press.
            var view = (View)sender;

            if (view.GetParent<LoginPage>() != null)
                return false;
            if (view.GetParent<ProfilePage>() != null)
                return false;

            // The shell can sit three or four Parent levels above the view, so each depth and
            // shell type is tried. The method returns true whether or not a shell was found.
            if (view.Parent.Parent.Parent is AppShell valueShell) valueShell.OnRefreshingView(this, EventArgs.Empty);
            if (view.Parent.Parent.Parent.Parent is AppShell valueShell2)
                valueShell2.OnRefreshingView(this, EventArgs.Empty);
            if (view.Parent.Parent.Parent.Parent is AppShellIos valueShellIos)
                valueShellIos.OnRefreshingView(this, EventArgs.Empty);

            return true;
        }

        private void InitAvailabilityHelper()
        {
            AvailabilityHelper.Instance.Init(
                ConnectionManager.Instance,
                LoginManager);
            AvailabilityHelper.Instance.ShowProfileImage = LoginManager.IsUserLoggedInOnApp;

            // The availability check runs in the background; LoginManager.IsBackendAvailable is
            // set when it completes, not before OnStart continues.
            RestService.IsBackendApiAvailable()
                .ContinueWith(x => LoginManager.IsBackendAvailable = x.Result);
        }

        /// <summary>
        ///     Start point of the application, sets the main page of the program and initiates a login.
        /// </summary>
        protected override async void OnStart()
        {
            // Initializes availability before the login page is shown, so ShowProfileImage
            // reflects the stored login state.
            GetData("start");
            InitAvailabilityHelper();

            var loginPage = new LoginPage();
            MainPage = new NavigationPage(loginPage);

            // A user still marked as logged in is logged in again with the stored credentials, as
            // if the login button had been pressed.
            if (LoginManager.IsUserLoggedInOnApp)
            {
                loginPage.Model.Email = LoginManager.LogedInUser.Email;
                loginPage.Model.Password = LoginManager.LogedInUser.Password;
                await loginPage.HandleLoginClickAsync(true);

                await MagicLogger.Instance.LogAsync(LogEventLevel.Information,
                    $"OnStart - {LoginManager?.LogedInUser?.Email} (v{VersionTracking.CurrentVersion}-{VersionTracking.CurrentBuild}) " +
                    $"logged in from {DeviceInfo.Platform} ({DeviceInfo.VersionString}) device {DeviceInfo.Manufacturer}-{DeviceInfo.Model}").SafeFireAndForget();
            }

            // AppManager receives whatever MainPage is current after the automatic login. The
            // version check and the content check run without blocking startup.
            AppManager.Instance.Init(MainPage);
            await AppManager.Instance.CheckForNewVersionInAppStore(
                LocalizationManager.GetTranslation("NewVersionTitle"),
                LocalizationManager.GetTranslation("NewVersionMessage"),
                LocalizationManager.GetTranslation("NewVersionYes"),
                LocalizationManager.GetTranslation("NewVersionNo")).SafeFireAndForget();
            await ContentManager.Instance.CheckIfNeedToReorganize(AppManager.Instance).SafeFireAndForget();
        }

        private void OpenPlatformSpecificPage()
        {
            // iOS gets AppShellIos; every other platform gets AppShell.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
                MainPage = new NavigationPage(new AppShellIos());
            else
                MainPage = new NavigationPage(new AppShell());
        }

        /// <summary>
        ///     Goes to the login or profile page depending if the user is logged in or not.
        /// </summary>
        /// <param name="sender">clicked button</param>
        /// <param name="e">event arguments</param>
        public void OnUserIconTabbed(object sender, EventArgs e)
        {
            // Skips the push when the tapped icon's third ancestor is already a ProfilePage, so
            // profile pages do not stack on top of each other.
            if (!(((View)sender).Parent.Parent.Parent is ProfilePage))
                Device.BeginInvokeOnMainThread(async () => { MainPage.Navigation.PushAsync(new ProfilePage()); });

            _ = MagicLogger.Instance.LogInfo("OnUserIconTabbed", "OnUserIconTabbed").SafeFireAndForget();
        }

        private void LanguageChanged(object argSender,
            LanguageChangedEventArgs args)
        {
            // A user on the profile page, where the language is chosen, stays there. Otherwise the
            // stack is replaced by a new login page so its texts are rebuilt in the new language.
            if (MainPage.Navigation?.NavigationStack?.Last() is ProfilePage)
                return;

            _ = MagicLogger.Instance.LogInfo("LanguageChanged", "LanguageChanged").SafeFireAndForget();

            Device.BeginInvokeOnMainThread(() => { MainPage = new NavigationPage(new LoginPage()); });
        }

        private void OnThemeChanged(object sender,
            EventArgs e)
        {
            _ = MagicLogger.Instance.LogInfo("OnThemeChanged", "OnThemeChanged").SafeFireAndForget();

            // With the profile page on top, a freshly built shell is inserted beneath it, so
            // navigating back shows a page built with the new theme. Any other top page causes the
            // whole stack to be reset to the login page.
            var stackLast = MainPage.Navigation?.NavigationStack?.Last();
            // Reorder AppShell in Stack
            if (stackLast is ProfilePage profilePage)
            {
                Page appShellForPlatform;
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                    appShellForPlatform = new AppShellIos();
                else
                    appShellForPlatform = new AppShell();

                Current.MainPage.Navigation.InsertPageBefore(appShellForPlatform, profilePage);
            }
            else
            {
                Device.BeginInvokeOnMainThread(() => { MainPage = new NavigationPage(new LoginPage()); });
            }
        }

        protected override void OnResume()
        {
            // Restarts the work that OnSleep stopped: the sync timer and the SignalR connection.
            KeepSyncWorkaround.StartTimer();

            SignalRConnectionProvider.Instance.Start().SafeFireAndForget();

            _ = MagicLogger.Instance.LogInfo("OnResume", "OnResume").SafeFireAndForget();
            GetData("Resume");
        }

        private void GetData(string from)
        {
            // Resolves the platform implementation through DependencyService and asks it for the
            // "deliveryNoteId" entry. When no implementation is registered, nothing happens.
            var data = Xamarin.Forms.DependencyService.Resolve<ICrossExpectedData>();
            if (data != null)
                foreach (var keyValuePair in data.TryGetExpectedData(
                    new System.Collections.Generic.List<string>
                    {
                        "deliveryNoteId"
                    }))
            {
            }
        }

        protected override void OnSleep()
        {
            _ = MagicLogger.Instance.LogInfo("OnSleep", "OnSleep").SafeFireAndForget();

            _ = MagicLogger.Instance.LogInfo("Stop SignalR connection - because of Sleep", "OnSleep").SafeFireAndForget();
            // The SignalR connection and the sync timer are stopped while the app is in the
            // background and restarted in OnResume.
            SignalRConnectionProvider.Instance.Stop().SafeFireAndForget();

            _ = MagicLogger.Instance.LogInfo("Stop KeepSyncWorkaround - because of Sleep", "OnSleep").SafeFireAndForget();
            KeepSyncWorkaround?.StopTimer();
        }

        /// <summary>
        ///     Starts timing a long press on the logo; a long enough press switches the backend.
        /// </summary>
        /// <param name="sender">pressed view</param>
        /// <param name="e">event</param>
        private void OnFenronixK8sPressed(object sender, EventArgs e)
        {
            // Presses outside LoginPage and ProfilePage only refresh the shell and never start the
            // stopwatch, so the matching release handler then does nothing.
            if (RefreshData(sender))
                return;

            _pressWatcherK8s.Reset();
            _pressWatcherK8s.Start();

            // On the productive backend, a one-second timer polls the stopwatch and returns true
            // to keep polling. Once 7000 ms have passed it vibrates once to signal that releasing
            // will switch the backend, and returns false to stop.
            if (BackendProvider.Instance.IsProductive)
                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    if (_pressWatcherK8s.ElapsedMilliseconds < 7000)
                        return true;
                    Vibration.Vibrate(100);
                    return false;
                });
        }

        /// <summary>
        ///     Starts timing a long press on the logo; a long enough press switches the backend.
        /// </summary>
        /// <param name="sender">pressed view</param>
        /// <param name="e">event</param>
        private void OnFenronixPressed(object sender, EventArgs e)
        {
            // Same flow as OnFenronixK8sPressed, but it uses its own stopwatch, and its release
            // handler targets the UAT backend.
            if (RefreshData(sender))
                return;

            _pressWatcher.Reset();
            _pressWatcher.Start();

            if (BackendProvider.Instance.IsProductive)
                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    if (_pressWatcher.ElapsedMilliseconds < 7000)
                        return true;
                    Vibration.Vibrate(100);
                    return false;
                });
        }

        private void OnFenronixK8sReleased(object sender, EventArgs e)
        {
            // The K8s logo switches to the DEV backend item.
            ChangeBackend(_pressWatcherK8s, BackendItem.FenronixDEV);
        }

        private void OnFenronixReleased(object sender, EventArgs e)
        {
            // This logo switches to the UAT backend item.
            ChangeBackend(_pressWatcher, BackendItem.FenronixUAT);
        }

        private void ChangeBackend(Stopwatch watcher,
            BackendItem targetBackend)
        {
            // Acts only when the matching pressed handler started the stopwatch, and stops it so a
            // second release is ignored.
            if (!watcher.IsRunning) return;
            watcher.Stop();

            // Outside production, any timed release first returns to the productive backend. Only
            // a press of at least 7000 ms then switches to the target, so a short press acts as a
            // reset.
            if (!BackendProvider.Instance.IsProductive)
            {
                BackendProvider.Instance.SetBaseRoute(BackendItem.FenronixProductive);
                ThemeManager.Instance.SetStatusBarColor();
            }

            // Example: on the productive backend, a release at 8200 ms switches to targetBackend,
            // while a release at 3000 ms leaves the backend unchanged.
            if (watcher.ElapsedMilliseconds < 7000)
                return;

            // The status bar color is refreshed after each route change so it matches the active
            // backend.
            BackendProvider.Instance.SetBaseRoute(targetBackend);
            ThemeManager.Instance.SetStatusBarColor();
        }

        #endregion
    }
}
