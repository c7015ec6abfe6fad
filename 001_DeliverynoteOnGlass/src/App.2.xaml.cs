/*
 * Sets up the application at start: it creates the shared login manager and installs a RootView as
 * the main page. It then uses the stored user and its token to decide whether RootView shows the
 * login view or the filter view. It also builds, in code, a header template with a logo button, an
 * online/offline status, a title and a profile icon, each bound to BackendProvider,
 * AvailabilityHelper or LoginManager. Header presses give haptic feedback and open a browser, and
 * tapping the profile icon reconnects SignalR. The navigation methods act only when MainPage is a
 * RootView and do nothing otherwise.
 */
using DeliveryNoteWebService.Common.Logging;
using DeliverynoteOnGlass.CrossCutting.Model;
using DeliverynoteOnGlass.Resources;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.SignalRService;
using DeliverynoteOnGlass.Views;
using DeliveryNoteWebService.Common.Logging;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.SignalRService;
using DeliverynoteOnGlass.Views;
using DeliveryNoteWebService.Common.Logging;
using DeliverynoteOnGlass.CrossCutting.Model;
using DeliverynoteOnGlass.Resources;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.SignalRService;
using DeliverynoteOnGlass.Views;
using DeliverynoteOnGlass.Controls;
using DeliverynoteOnGlass.Helpers;
using System.IdentityModel.Tokens.Jwt;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DeliverynoteOnGlass
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        #region +++++ Properties +++++

        /// <summary>
        /// Static so code outside App reaches the same manager; it is assigned in the constructor,
        /// so it stays null until the first App is built, and each new App replaces it.
        /// </summary>
        internal static ILoginManager LoginManager { get; private set; }

        #endregion

        #region +++++ Constructor +++++

        public App()
        {
            InitializeComponent();

            // The manager is created before the login check below and before any header template
            // is built, since both read it.
            LoginManager = new LoginManager();
            // The status bar color is read from the resources loaded by InitializeComponent, so
            // this step must follow that call.
            MainPage = new RootView(this) {
                On = { Platform = { StatusBarColor = (Color) Current.Resources["LoginTabTopColor"] } }
            };

            // The returned task is not awaited, so the constructor goes on to the handler
            // registration and socket setup while preferences are still being read. MainPage must
            // already be a RootView here because the check navigates through it.
            CheckIfUserIsLogedInAtAppStart();

            // Subscribing after MainPage is first assigned means that first assignment does not
            // reach OnPropertyChanged; only later replacements of MainPage do.
            Xamarin.Forms.Application.Current.PropertyChanged += OnPropertyChanged;

            ConnectAndRegisterToSignalRSockets();
        }
        #endregion

        #region +++++ Methods +++++

        /// <summary>
        /// Loads the stored user, then sends RootView to the login view or the filter view. Any
        /// exception, including one from reading preferences or from navigation, is logged at error
        /// level and ends on the login view.
        /// </summary>
        private async Task CheckIfUserIsLogedInAtAppStart()
        {
            try
            {
                await LoginManager.GetUserDataFromPreferences();

                // This checks the user state after preferences are loaded. A missing
                // user, or one not marked as logged in, goes straight to login without reading the
                // token.
                if (LoginManager.User == null || !LoginManager.User.IsUserLoggedInOnApp)
                {
                    await ReturnToLoginView();
                    return;
                }

                // Building the token parses the stored string. A null or malformed token throws
                // here, and the catch below logs it and opens the login screen.
                JwtSecurityToken securityToken = new JwtSecurityToken(LoginManager.User.IdentityServiceToken);

                // A token outside its validity window sends the user to login. For example, with
                // ValidTo at 10:00 UTC and the clock at 10:05 UTC, the second test is true; a
                // ValidFrom later than the device clock is treated the same way.
                if (securityToken.ValidFrom > DateTime.UtcNow || securityToken.ValidTo < DateTime.UtcNow)
                {
                    await ReturnToLoginView();
                }
                else
                {
                    // Preferences are read a second time, so the manager's user data is reloaded
                    // right before the filter view opens.
                    await LoginManager.GetUserDataFromPreferences();
                    if (MainPage is RootView root)
                        await root.OpenFilterView();
                }
            }
            catch (Exception ex)
            {
                LogConnector.Instance.Log(ex, LoggingLevel.Error);
                await ReturnToLoginView();
            }
        }

        /// <summary>
        /// Public so other code can force a return to login; it does nothing when MainPage is not a
        /// RootView.
        /// </summary>
        public async Task ReturnToLoginView()
        {
            if (MainPage is RootView root)
                await root.OpenLoginView();
        }

        /// <summary>
        /// Each of these private helpers forwards to the matching RootView method, so navigation
        /// stays a no-op when MainPage is some other page.
        /// </summary>
        private async Task OpenFilterView()
        {
            if (MainPage is RootView root)
            {
                await root.OpenFilterView();
            }
        }

        private async Task OpenSettings()
        {
            if (MainPage is RootView root)
            {
                await root.OpenSettings();
            }
        }

        #endregion

        #region +++++ Templates +++++

        /// <summary>
        /// Builds a two-row grid: row 0 holds the header bar and row 1 a ContentPresenter, so the
        /// template wraps whatever page content uses it. Converters, styles and colors come from
        /// Resources, so the resource dictionary must be loaded before this is called.
        /// </summary>
        internal Grid CreateHeaderTemplate()
        {
            var templateGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0,
                Padding = new Thickness(0),
                RowSpacing = 0
            };
            // A NameScope on the root grid lets the header stack be registered under
            // "_headerMenu", so code that holds the template instance can look the header up by
            // that name.
            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(templateGrid, nameScope);
            // The margin is bound to BackendProvider's BackGroundColor through
            // DeviceTypeToMarginConverter. The converter decides the value, and every change
            // notification for that property re-evaluates it.
            templateGrid.SetBinding(View.MarginProperty, new Binding("BackGroundColor", BindingMode.OneWay, (IValueConverter)Resources["DeviceTypeToMarginConverter"], source: BackendProvider.Instance));
            templateGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            templateGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            var headerMenu = new StackLayout
            {
                StyleId = "_headerMenu",
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new OnPlatform<Thickness>
                {
                    Platforms =
                    {
                        new On { Platform = new[] { Device.iOS }, Value = new Thickness(10, 25, 10, 10) },
                        new On { Platform = new[] { Device.Android }, Value = new Thickness(10) }
                    }
                }
            };
            nameScope.RegisterName("_headerMenu", headerMenu);
            headerMenu.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackGroundColor", BindingMode.OneWay, source: BackendProvider.Instance));
            Grid.SetColumn(headerMenu, 0);
            Grid.SetRow(headerMenu, 0);

            // Logo button
            var fenronixButton = new ImageButton
            {
                Source = "dornerdnglogo.png",
                WidthRequest = 30,
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            fenronixButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowFenronixImage", source: AvailabilityHelper.Instance));
            fenronixButton.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackGroundColor", BindingMode.OneWay, source: BackendProvider.Instance));
            // Pressed gives haptic feedback and Released opens the web page, so the page opens
            // when the finger lifts rather than on the first touch.
            fenronixButton.Pressed += OnFenronixPressed;
            fenronixButton.Released += OnFenronixReleased;
            headerMenu.Children.Add(fenronixButton);

            // Connection state and title
            var titleGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                RowSpacing = 0,
                Margin = new Thickness(0)
            };
            titleGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            titleGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var offlineLabel = new Label
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = (Color)Resources["LoginTabTextColor"],
                FontSize = CreateStatusFontSize(),
                Text = "Offline"
            };
            // Both status labels sit in row 0 and bind to the same IsConnectedToTheBackend flag,
            // one of them through the inverting converter. Only one label is visible at a time:
            // true shows Online and false shows Offline.
            Grid.SetRow(offlineLabel, 0);
            offlineLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsConnectedToTheBackend", BindingMode.OneWay, (IValueConverter)Resources["BoolToInvertBoolConverter"], source: AvailabilityHelper.Instance));
            titleGrid.Children.Add(offlineLabel);

            var onlineLabel = new Label
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = (Color)Resources["LoginTabTextColor"],
                FontSize = CreateStatusFontSize(),
                Text = "Online"
            };
            Grid.SetRow(onlineLabel, 0);
            onlineLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsConnectedToTheBackend", BindingMode.OneWay, source: AvailabilityHelper.Instance));
            titleGrid.Children.Add(onlineLabel);

            // The title sits in row 1 under the status labels; its Pressed and Released events
            // drive haptic feedback and the live support link.
            var titleLabel = new LongPressLabel
            {
                Padding = new Thickness(0, -4, 0, 0),
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(titleLabel, 1);
            titleLabel.Pressed += OnFenronixK8sPressed;
            titleLabel.Released += OnFenronixK8sReleased;

            var fenronixSpan = new Span
            {
                Style = (Style)Resources["SpanStyle"],
                Text = StaticAppLocalization.FenronixText,
                FontAttributes = FontAttributes.Bold
            };
            // A dynamic resource rather than a fixed color, so a change to PrimaryTextColor at
            // runtime recolors the span without rebuilding the template.
            fenronixSpan.SetDynamicResource(Span.TextColorProperty, "PrimaryTextColor");

            var appSpan = new Span
            {
                Style = (Style)Resources["SpanStyle"],
                Text = StaticAppLocalization.AppText
            };
            appSpan.SetDynamicResource(Span.TextColorProperty, "PrimaryTextColor");

            // Spans render in the order they are added, so the bold FenronixText comes before
            // AppText within the one label.
            var formattedTitle = new FormattedString();
            formattedTitle.Spans.Add(fenronixSpan);
            formattedTitle.Spans.Add(appSpan);
            titleLabel.FormattedText = formattedTitle;
            titleGrid.Children.Add(titleLabel);
            headerMenu.Children.Add(titleGrid);

            // Profile icon
            var profileImage = new Image
            {
                WidthRequest = 30,
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Source = new OnPlatform<ImageSource>
                {
                    Platforms =
                    {
                        new On { Platform = new[] { Device.Android }, Value = (ImageSource)"User_Ich.png" },
                        new On { Platform = new[] { Device.iOS }, Value = (ImageSource)"profile" }
                    }
                }
            };
            profileImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowProfileImage", source: AvailabilityHelper.Instance));
            // The image has no tap handling of its own, so the gesture recognizer routes taps to
            // OnUserIconTabbed.
            var userIconTap = new TapGestureRecognizer();
            userIconTap.Tapped += OnUserIconTabbed;
            profileImage.GestureRecognizers.Add(userIconTap);
            headerMenu.Children.Add(profileImage);

            var loggedOutImage = new Image
            {
                WidthRequest = 30,
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            // The binding source is the LoginManager instance that exists when the template is
            // built, so a later replacement of the static property is not followed here. The
            // inverting converter shows this image only while IsUserLoggedInOnApp is false.
            loggedOutImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsUserLoggedInOnApp", converter: (IValueConverter)Resources["BoolToInvertBoolConverter"], source: LoginManager));
            headerMenu.Children.Add(loggedOutImage);

            templateGrid.Children.Add(headerMenu);

            var contentPresenter = new ContentPresenter
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(contentPresenter, 0);
            Grid.SetRow(contentPresenter, 1);
            templateGrid.Children.Add(contentPresenter);

            return templateGrid;
        }

        /// <summary>
        /// Converting the OnPlatform object to double picks the value for the running platform: 14
        /// on iOS and Android, 18 on UWP.
        /// </summary>
        private static double CreateStatusFontSize()
        {
            return new OnPlatform<double>
            {
                Platforms =
                {
                    new On { Platform = new[] { Device.iOS }, Value = 14d },
                    new On { Platform = new[] { Device.Android }, Value = 14d },
                    new On { Platform = new[] { Device.UWP }, Value = 18d }
                }
            };
        }

        #endregion

        #region +++++ Event Methods +++++

        public void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only replacements of MainPage matter here; the new page's background color is copied
            // to AppTitleLayout and ConnectionTab.
            if (e.PropertyName == "MainPage")
            {
                if (MainPage is RootView root)
                {
                    // The color is read on the calling thread before dispatch, and the returned
                    // task is not awaited, so the handler returns before the colors are applied.
                    Color c = root.BackgroundColor;
                    Device.InvokeOnMainThreadAsync(() =>
                    {
                        AppTitleLayout.BackgroundColor = c;
                        ConnectionTab.BackgroundColor = c;
                    });
                }
            }
        }

        public void OnUserIconTabbed(object sender, EventArgs e)
        {
            if (MainPage is RootView root)
            {
                Device.InvokeOnMainThreadAsync(async () =>
                {
                    // The reconnect runs on the main thread and only while MainPage is a RootView,
                    // although the root itself is not used.
                    await Connection.ConnectSignalR(true);
                });
            }
        }

        private void OnFenronixPressed(object sender, EventArgs e)
        {
            // Exception is the listed type, so any exception from the haptic call is handled by
            // RetryMethod.Do; the returned task is discarded, so the handler does not wait for it.
            _ = RetryMethod.Do(()=> FeedbackHelper.PerformedHapticClick(), exceptionType: new[] { typeof(Exception) });
        }

        private void OnFenronixReleased(object sender, EventArgs e)
        {
            if (MainPage is RootView root)
            {
                var Path = $"https://www.vendor.example/SmartServices/";
                 // The browser launch goes through the same retry wrapper, so a failing launch is
                 // handled by RetryMethod.Do instead of surfacing in the handler.
                 _ = RetryMethod.Do(()=>  Browser.OpenAsync(Path, BrowserLaunchMode.SystemPreferred), exceptionType: new[] { typeof(Exception) });
            }
        }

        private void OnFenronixK8sPressed(object sender, EventArgs e)
        {
            // Unlike the logo handler, this call has no retry wrapper, so an exception from the
            // haptic call surfaces in the event handler.
            FeedbackHelper.PerformedHapticClick();
        }

        private void OnFenronixK8sReleased(object sender, EventArgs e)
        {
            if (MainPage is RootView root)
            {
                Device.InvokeOnMainThreadAsync(async () =>
                {
                    // The support URL is read from AvailabilityHelper when the dispatched lambda
                    // runs, not when the label is released.
                    await Browser.OpenAsync(AvailabilityHelper.Instance.LiveSupportServerUrl, BrowserLaunchMode.SystemPreferred);
                });
            }
        }

        #endregion
    }
}
