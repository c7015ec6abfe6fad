/*
 * Drives the login page: it holds the entered mail and password fields, keeps the login and
 * register commands' enabled state in step with them, and runs the login, registration and
 * password-reset flows. Each flow first checks input locally, showing an alert and stopping at the
 * first failure, then calls the backend through App.Manager. Login works online against the
 * backend and offline against stored preferences through the login manager. Failures are reported
 * through FireDisplayAlert rather than thrown.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DeliveryNoteWebService.Common.Dtos;
using DeliverynoteOnGlass.Args;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Localization.Interfaces;
using DeliverynoteOnGlass.Resources;
using DeliverynoteOnGlass.Service;
using Serilog.Events;
using Xamarin.Essentials;

namespace DeliverynoteOnGlass.ViewModels
{
    public class LoginPageViewModel : BaseViewModel
    {
        #region Fields
        private string _email;
        private string _password;
        private string _passwordReEntered;

        private ILoginManager _loginManager;
        private readonly Interfaces.IContentManager _contentManager;
        #endregion

        #region Properties
        public Xamarin.Forms.Command LoginCommand { get; protected set; }
        public Xamarin.Forms.Command RegisterCommand { get; protected set; }
        public Xamarin.Forms.Command ForgottenPasswordCommand { get; protected set; }

        /// <summary>
        /// The setter raises no PropertyChanged; it only asks the commands to re-run their
        /// CanExecute checks, and the null-conditional calls skip that while the commands do not
        /// exist yet.
        /// </summary>
        public string Email
        {
            get => _email;
            set
            {
                _email = value;

                LoginCommand?.ChangeCanExecute();
                RegisterCommand?.ChangeCanExecute();
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                _password = value;

                LoginCommand?.ChangeCanExecute();
                RegisterCommand?.ChangeCanExecute();
            }
        }

        public string PasswordReEntered
        {
            get => _passwordReEntered;
            set
            {
                _passwordReEntered = value;

                // Only registration depends on the confirmation field, so only its command is
                // refreshed.
                RegisterCommand?.ChangeCanExecute();
            }
        }

        #endregion

        #region Constructors
        public LoginPageViewModel(IConnectionManager connectionManager, ILocalizationManager localizationManager, ILoginManager loginManager, Interfaces.IContentManager contentManager)
            : base(connectionManager, localizationManager)
        {
            InitCommands();

            _loginManager = loginManager;
            _contentManager = contentManager;

            // Runs after InitCommands, so setting the remembered mail already refreshes both
            // commands' enabled state.
            Email = _loginManager.GetLastLoggedInUserMail();
        }
        #endregion

        #region Methods
        private bool IsValidEmail(string email)
        {
            bool isEmail = false;
            // The 300 ms timeout bounds the match time. A timeout or a null input throws, the
            // exception is logged, and the method returns false.
            TimeSpan regexTimeout = TimeSpan.FromMilliseconds(300);
            try
            {
                // Accepts a local part of word characters, dots and hyphens, then one or more
                // dot-terminated labels, then a final part of at least two word characters.
                // Example: "a.b@x-y.example.org" matches, "a@b" does not.
                var regex =
                    new Regex(
                        @"^([\w\.\-]+)@([\w\-]+\.)+([\w]{2,})$",
                        RegexOptions.None,
                        regexTimeout);

                isEmail = regex.IsMatch(email);
            }
            catch (Exception e)
            {
                e.LogError(nameof(IsValidEmail))
                    .SafeFireAndForget();
            }

            return isEmail;
        }

        private bool IsValidUserName(string userName)
        {
            var regex = new Regex(@"^([\w\.\-]+)@([\w\-]+)$");

            return regex.IsMatch(userName);
        }

        private void InitCommands()
        {
            // The command lambdas discard the returned Task, so its bool result is not observed.
            // This command always passes false for useV2Login.
            LoginCommand = new Xamarin.Forms.Command(x => ExecuteLoginCommand(false), x => CanExecuteLoginCommand());
            RegisterCommand = new Xamarin.Forms.Command(x => ExecuteRegisterCommand(), x => CanExecuteRegisterCommand());
            // Always executable, so the input checks inside the method answer with an alert
            // instead of a disabled button.
            ForgottenPasswordCommand = new Xamarin.Forms.Command(x => ExecuteForgottenPasswordCommand(), x => true);
        }

        private async Task ExecuteForgottenPasswordCommand()
        {
            // A blank mail and a malformed one get different alerts. Only a value passing
            // IsValidEmail reaches the backend, so a bare user name cannot request a reset.
            if (string.IsNullOrWhiteSpace(Email))
            {
                FireDisplayAlert(new DisplayAlertEventArgs(AppResources.ResetPassword, AppResources.EmailNotGiven,
                    AppResources.OK));
                return;
            }

            if (!IsValidEmail(Email))
            {
                FireDisplayAlert(new DisplayAlertEventArgs(AppResources.ResetPassword,
                    string.Format(AppResources.Error_EmailAdressIsInvalid, Email), AppResources.OK));
                return;
            }

            try
            {
                // The request is awaited, so the success alert appears only once the backend has
                // accepted it; a refused or failed request lands in the catch.
                await App.Manager.ResetPasswordAsync(Email);

                FireDisplayAlert(new DisplayAlertEventArgs(AppResources.ResetPassword,
                    AppResources.ResetPasswordEmailSent, AppResources.OK));
            }
            catch (Exception e)
            {
                e.LogError(nameof(ExecuteForgottenPasswordCommand));

                FireDisplayAlert(new DisplayAlertEventArgs(AppResources.ResetPassword,
                    AppResources.ResetPasswordNotPossible, AppResources.OK));
            }
        }

        /// <summary>
        /// Uses IsNullOrEmpty, so whitespace-only input still enables the command;
        /// ExecuteLoginCommand then rejects it with an alert.
        /// </summary>
        private bool CanExecuteLoginCommand()
        {
            return !string.IsNullOrEmpty(Email)
                && !string.IsNullOrEmpty(Password);
        }

        /// <summary>
        /// Returns true only after a successful online login or a successful offline lookup. Every
        /// rejection and caught exception returns false after an alert.
        /// </summary>
        public async Task<bool> ExecuteLoginCommand(bool useV2Login)
        {
            if (string.IsNullOrWhiteSpace(Email) || string.IsNullOrWhiteSpace(Password))
            {
                FireDisplayAlert(new DisplayAlertEventArgs(AppResources.Login,
                    AppResources.Thespecifiedcombinationofemailaddressandpasswordisinvalidorempty, AppResources.OK));

                return false;
            }

            // The value passes if it fits either the mail pattern or the user-name pattern.
            if (!IsValidEmail(Email) && !IsValidUserName(Email))
            {
                FireDisplayAlert(new DisplayAlertEventArgs(AppResources.Login, string.Format(AppResources.Error_EmailAdressIsInvalid, Email), AppResources.OK));

                return false;
            }

            var user = new UserDto
            {
                Email = Email,
                Password = Password
            };

            try
            {
                // Offline there is no server check; the login relies on stored preferences, whose
                // lookup throws for an unknown user or a password other than the stored one.
                if (IsConnectedToInternet)
                {
                    try
                    {
                        ApiResponse response = await App.Manager.LoginAsync(user, useV2Login);

                        // A backend-reported error shows the server's message and stops before
                        // anything is written to preferences.
                        if (response.IsError)
                        {
                            FireDisplayAlert(new DisplayAlertEventArgs(AppResources.Login, response.Message, AppResources.OK));

                            return false;
                        }

                        // The user is saved first and then read back through the same lookup the
                        // offline branch uses. An exception here, or in the awaited log call
                        // below, is caught by the inner handler and the login returns false.
                        await _loginManager.TrySaveUserToPreferences(user);

                        await _loginManager.TryGetUserFromPreferences(user);

                        await MagicLogger.Instance.LogAsync(LogEventLevel.Information, $"{user.Email} (v{VersionTracking.CurrentVersion}-{VersionTracking.CurrentBuild}) logged in from {DeviceInfo.Platform} ({DeviceInfo.VersionString}) device {DeviceInfo.Manufacturer}-{DeviceInfo.Model}");
                    }
                    catch (Exception e)
                    {
                        e.LogError(nameof(ExecuteLoginCommand));

                        FireDisplayAlert(new DisplayAlertEventArgs(AppResources.Login, e.Message, AppResources.OK));

                        return false;
                    }

                }
                else
                {
                    await _loginManager.TryGetUserFromPreferences(user);
                    // App.UserMail is set from the login manager's user only in this offline
                    // branch.
                    App.UserMail = _loginManager.LogedInUser.Email;
                }

                return true;
            }
            catch (Exception e)
            {
                e.LogError(nameof(ExecuteLoginCommand));

                FireDisplayAlert(new DisplayAlertEventArgs(AppResources.Login, e.Message, AppResources.OK));

                return false;
            }
        }

        /// <summary>
        /// Needs all three fields non-empty; whether password and confirmation match is checked
        /// only on execution.
        /// </summary>
        private bool CanExecuteRegisterCommand()
        {
            return !string.IsNullOrEmpty(Email)
                && !string.IsNullOrEmpty(Password)
                && !string.IsNullOrEmpty(PasswordReEntered);
        }

        public async Task<bool> ExecuteRegisterCommand()
        {
            // Connectivity is checked before the fields, so an offline user sees the connection
            // alert even with empty input.
            if (!IsConnectedToInternet)
            {
                FireDisplayAlert(new DisplayAlertEventArgs(AppResources.Registration,
                    AppResources.AppNotConnectedToTheInternet, AppResources.OK));
                return false;
            }

            if (string.IsNullOrWhiteSpace(Email) || string.IsNullOrWhiteSpace(Password))
            {
                FireDisplayAlert(new DisplayAlertEventArgs(AppResources.Registration,
                    AppResources.Thespecifiedcombinationofemailaddressandpasswordisinvalidorempty, AppResources.OK));

                return false;
            }

            // Ordinal, case-sensitive comparison of the two entries.
            if (Password != PasswordReEntered)
            {
                FireDisplayAlert(new DisplayAlertEventArgs(AppResources.Registration,
                    AppResources.YourPasswordAndConfirmationPasswordDoNotMatch, AppResources.OK));

                return false;
            }

            var user = new UserDto
            {
                Email = Email,
                Password = Password
            };

            try
            {
                // Awaited, so the success alert shows only if the call completes without throwing;
                // otherwise the exception's message becomes the alert text.
                await App.Manager.RegisterAsync(user);

                FireDisplayAlert(new DisplayAlertEventArgs(AppResources.Registration,
                    AppResources.YouraccounthasbeencreatedandanactivationlinkhasbeensenttotheemailaddressyouprovidedPleasecompletetheregistrationbyclickingonthelink, AppResources.OK));

                return true;
            }
            catch (Exception e)
            {
                e.LogError(nameof(ExecuteRegisterCommand));

                FireDisplayAlert(new DisplayAlertEventArgs(AppResources.Registration, e.Message, AppResources.OK));

                return false;
            }
        }
        #endregion
    }
}
