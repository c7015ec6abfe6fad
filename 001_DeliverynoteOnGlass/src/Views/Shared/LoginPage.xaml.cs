/*
 * Runs the login screen: it signs in with typed credentials or with credentials read from a
 * scanned QR barcode, and on success swaps itself for the platform's app shell. The constructor
 * registers the page with AppManager, builds the view model and routes the view model's alert
 * events to dialogs. The button handler and the QR handler both go through HandleLoginClickAsync,
 * which logs and rethrows errors so each caller can show them in an alert. The other handlers
 * reset navigation after sign-up or reveal the hidden language and theme pickers.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Tokens;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DeliveryNoteWebService.Common.Security;
using DeliveryNoteWebService.Common.Security.BarcodeValidators;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.BarcodeValidator;
using DeliverynoteOnGlass.Converters;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.ViewModels;
using ZXing.Mobile;
using MobileBarcodeScanner = ZXing.Mobile.MobileBarcodeScanner;
using AppResources = DeliverynoteOnGlass.Resources.AppResources;

namespace DeliverynoteOnGlass.Views.Shared {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage {
        /// <summary>
        /// An Unknown platform counts as Android too, so any device not reported as another
        /// platform gets the Android treatment.
        /// </summary>
        public bool IsAndroidPlatform { get; } = DeviceInfo.Platform == DevicePlatform.Unknown ||
                                                 DeviceInfo.Platform == DevicePlatform.Android;

        public LoginPage() {
            InitializeComponent();
            AppManager.Instance.Init(this);
            Model = new LoginPageViewModel(ConnectionManager.Instance, App.LocalizationManager, App.LoginManager,
                ContentManager.Instance);
            // Lets the view model raise dialogs without a reference to the page; the handler is
            // async void, so the event call does not wait for the dialog to close.
            Model.OnDisplayAlert += OnDisplayAlert;

            // Set after Model is created so the XAML bindings resolve against this view model.
            BindingContext = Model;
        }

        public LoginPageViewModel Model { get; }

        private async void OnDisplayAlert(object argSender, DisplayAlertEventArgs argE) {
            await DisplayAlert(argE.Title, argE.Message, argE.ButtonCaption);
        }

        /// <summary>
        /// Exceptions from an async void handler would otherwise go unobserved, so they are caught
        /// here and shown; false selects the non-V2 login path.
        /// </summary>
        private async void OnLoginButtonClicked(object argSender, EventArgs argE) {
            try {
                await HandleLoginClickAsync(false);
            } catch (Exception exception) {
                await DisplayAlert(AppResources.Login, exception.Message, AppResources.Cancel);
            }
        }

        /// <summary>
        /// Returns without navigating when the login fails; the QR path passes true for useV2Login.
        /// </summary>
        public async Task HandleLoginClickAsync(bool useV2Login) {
            try {
                var lastLoggedInUser = App.LoginManager.GetLastLoggedInUserMail();
                bool success = await Model.ExecuteLoginCommand(useV2Login);

                // The previous user's mail is read before the login runs, so the comparison is
                // against who was signed in before, and the local store is cleared on an account
                // change only when the login succeeds.
                if (success && lastLoggedInUser.ToLower() != _user.Text.ToLower())
                    await ContentManager.Instance.DeleteLocalDataStore(AppManager.Instance);

                if (success) {
                    Page appShell;
                    // iOS gets its own shell, and every other platform, including Unknown, gets
                    // the Android shell.
                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                        appShell = new IOS.AppShellIos();
                    else
                        appShell = new Droid.AppShell();

                    // With an empty stack there is no page to insert the shell before, so the
                    // login stays on screen.
                    if (Navigation.NavigationStack.Count == 0)
                        return;
                    // The shell goes beneath this page and this page is then popped, so the shell
                    // shows with no back entry to the login page.
                    Navigation.InsertPageBefore(appShell, this);
                    Device.BeginInvokeOnMainThread(async () => { await Navigation.PopAsync(); });
                }
            } catch (Exception e) {
                // Logged and rethrown so the calling handler's catch can show the message.
                e.LogError();
                throw;
            }
        }

        private async void OnSignUpButtonClicked(object argSender, EventArgs argE) {
            if (await Model.ExecuteRegisterCommand()) {
                if (Navigation.NavigationStack.FirstOrDefault() != null) {
                    // After registration a new LoginPage becomes the root and everything above it
                    // is popped, so the user starts from a clean login screen.
                    Navigation.InsertPageBefore(new LoginPage(), Navigation.NavigationStack.First());
                    await Navigation.PopToRootAsync();
                }
            }
        }

        private void OnLanguageImageClicked(object argSender, EventArgs argE) {
            Device.BeginInvokeOnMainThread(() => {
                // The picker stays hidden until its image is tapped; focusing it opens the
                // selection.
                PickerLanguages.IsVisible = true;
                PickerLanguages.Focus();
            });
        }

        private void OnThemesImageClicked(object argSender, EventArgs argE) {
            Device.BeginInvokeOnMainThread(() => {
                PickerThemes.IsVisible = true;
                PickerThemes.Focus();
            });
        }

        private async void OnQrScanClicked(object sender, EventArgs e) {
            try {
                var scanner = new MobileBarcodeScanner {
                    TopText = Model.Resources["QrScan_TopText"],
                    CancelButtonText = Model.Resources["QrScan_Cancel"],
                    FlashButtonText = Model.Resources["QrScan_FlashlightButtonText"],
                    BottomText = Model.Resources["QrScan_BottomText"],
                    CameraUnsupportedMessage = Model.Resources["QrScan_CameraUnsupportedMessage"]
                };
                // Scanning runs through a platform service from DependencyService; a null result
                // skips validation and login.
                string scanResultText = await DependencyService.Get<IQrScanningService>().ScanAsync(scanner);

                if (scanResultText != null) {
                    LoginBarcodeValidator barcodeValidator = new LoginBarcodeValidator(new Enigma(),
                        App.LocalizationManager, new AppInformation());
                    LoginBarcodeValidationResult loginBarcodesResult =
                        await barcodeValidator.ValidateBarcodeAsync(BarcodeType.SimpleAppBarcode, scanResultText);

                    if (loginBarcodesResult.IsValid == false) {
                        await DisplayAlert(AppResources.Login, loginBarcodesResult.ErrorMessage, AppResources.Cancel);
                    } else {
                        Model.Email = loginBarcodesResult.UserName;
                        Model.Password = loginBarcodesResult.Password;

                        // _user.Text must hold the scanned name before login, because
                        // HandleLoginClickAsync compares it with the last signed-in user to decide
                        // whether to clear local data.
                        _user.Text = loginBarcodesResult.UserName;
                        _password.Text = loginBarcodesResult.Password;
                        await HandleLoginClickAsync(true);
                    }
                }
            } catch (Exception exception) {
                await DisplayAlert(AppResources.Login, exception.Message, AppResources.Cancel);
            }
        }
    }
}
