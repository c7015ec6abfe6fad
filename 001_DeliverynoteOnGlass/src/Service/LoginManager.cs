/*
 * Keeps the signed-in user, the parsed access token and its claims, and persists them in
 * IPreferences under fixed keys so that a later start can restore them. The constructor restores
 * the last user first and then the stored tokens. SetTokens stores and applies new tokens, and
 * Logout writes sentinel values so the next restore finds nothing. TryGetUserFromPreferences
 * checks offline credentials against per-email entries written by TrySaveUserToPreferences. Token
 * changes raise OnLoginChanged and start or stop listening on the connection manager, while
 * IsBackendAvailable raises OnBackendAvailabilityChanged.
 */
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.Helpers;
using DeliverynoteOnGlass.Interfaces;
using DeliverynoteOnGlass.Localization.Interfaces;
using DeliverynoteOnGlass.Resources;
using DeliverynoteOnGlass.Service;
using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Security;
using Newtonsoft.Json;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DeliverynoteOnGlass.Service
{
    public class LoginManager : ILoginManager
    {
        /// <summary>
        /// Passed as the default to GetPreferences, so a missing key and a value written by Logout
        /// read the same.
        /// </summary>
        private const string EMPTY_PREFERENCES = "NONE";
        /// <summary>
        /// Fallback handed to Enigma.Decrypt when no password entry exists for an email.
        /// </summary>
        private const string ENQRYPTED_EMPTY_PREFERENCES = "Tk9ORQ==";
        private const string LAST_LOGGED_IN_SCANNED = "LastLoggedInScanned";
        private const string LAST_LOGGED_IN_TOKEN = "LastLoggedInToken";
        private const string LAST_LOGGED_IN_REFRESH_TOKEN = "LastLoggedInRefreshToken";
        private const string LAST_LOGGED_IN_USER = "LastLoggedInUser";
        private const string LAST_LOGGED_IN_USER_CACHE = "LastLoggedInUserCache";

        private readonly IPreferences _Preferences;
        private readonly ILocalizationManager _localizationManager;
        private readonly IConnectionManager _connectionManager;
        private bool _isBackendAvailable;
        public event EventHandler<bool> OnBackendAvailabilityChanged;
        public event EventHandler<bool> OnLoginChanged;

        private object _lockObject = new object();

        public LoginManager(IPreferences preferences, ILocalizationManager localizationManager, IConnectionManager connectionManager)
        {
            _Preferences = preferences;
            // Set before the restores run, because both write into this object instead of
            // replacing it.
            LogedInUser = new UserDto();
            _connectionManager = connectionManager;
            _localizationManager = localizationManager;

            // Neither task is awaited. TryGetUserFromPreferences contains no await, so both
            // restores finish before the constructor returns. A DriveNotFoundException from a
            // failed restore stays in the discarded task and does not reach the caller.
            TryInternalSetLastLoggedInUser();
            TryInternalSetLastLoggedInTokens();
        }

        public bool IsBackendAvailable
        {
            get => _isBackendAvailable;
            set
            {
                lock (_lockObject)
                {
                    // Logs and raises the event only on an actual change, and does so while
                    // holding the lock, so handlers run inside it.
                    if (_isBackendAvailable != value)
                    {
                        MagicLogger.Instance.LogInfo($"Before {_isBackendAvailable} ; After {value}", "IsBackendAvailable")
                            .SafeFireAndForget();

                        _isBackendAvailable = value;
                        OnBackendAvailabilityChanged?.Invoke(this, value);
                    }
                }

            }
        }


        public UserDto LogedInUser { get; private set; }

        /// <summary>
        /// True when an email is known; otherwise both an access token and a refresh token must be
        /// non-blank. Example: tokens restored at start with no stored user gives true.
        /// </summary>
        public bool IsUserLoggedInOnApp => (LogedInUser != null && !string.IsNullOrWhiteSpace(LogedInUser?.Email)) ? true : (string.IsNullOrWhiteSpace(LogedInUser?.Token) ? false : !string.IsNullOrWhiteSpace(LogedInUser?.RefreshToken));

        public JwtSecurityToken Token { get; private set; }


        /// <summary>
        /// With no token the lifted comparison yields false, so a logged-out state counts as
        /// invalid.
        /// </summary>
        public bool IsTokenValid => Token?.ValidTo.ToLocalTime() > DateTime.Now;

        public bool IsLastLoginScanned { get; set; }


        /// <summary>
        /// True only when the last login was marked as scanned and an email is present.
        /// </summary>
        public bool TakeV2Login => IsLastLoginScanned && !string.IsNullOrEmpty(LogedInUser?.Email);

        public string EmailClaim { get; private set; }

        public string TenantClaim { get; private set; }

        public string VehicleClaim { get; private set; }

        /// <summary>
        /// Restores the last user's email and the scanned flag, then loads that user's stored
        /// credentials without a password check. Returns the email, or an empty string when no user
        /// was stored.
        /// </summary>
        public async Task<string> TryInternalSetLastLoggedInUser()
        {
            var lastLoggedInUser = _Preferences.GetPreferences(LAST_LOGGED_IN_USER, EMPTY_PREFERENCES);
            if (lastLoggedInUser == EMPTY_PREFERENCES)
                return string.Empty;

            var lastLoggedIsScanned = this._Preferences.GetPreferences(LAST_LOGGED_IN_SCANNED, "false");
            // SetTokens stores bool.ToString, which is "True" or "False", so the value is lowered
            // before comparing; anything other than "false" counts as scanned.
            IsLastLoginScanned = !lastLoggedIsScanned.ToLower().Equals("false");

            var lastLoggedInUserWithLogonFlag = new UserDto { Email = lastLoggedInUser, HaveAutomaticLogonFlag = true };

            try
            {
                await TryGetUserFromPreferences(lastLoggedInUserWithLogonFlag);
                // App.UserMail is set only after the credentials were found.
                App.UserMail = lastLoggedInUser;
                return lastLoggedInUser;
            }
            catch (DriveNotFoundException ex)
            {
                ex.LogError();
                // Replaces the message with the invalid-login translation, whatever the
                // connectivity.
                throw new DriveNotFoundException(_localizationManager.GetTranslation(AppResources.Loginemailorpasswordnotvalid));
            }
        }

        private async Task TryInternalSetLastLoggedInTokens()
        {
            var lastLoggedInToken = _Preferences.GetPreferences(LAST_LOGGED_IN_TOKEN, EMPTY_PREFERENCES);
            var lastLoggedInRefreshToken = _Preferences.GetPreferences(LAST_LOGGED_IN_REFRESH_TOKEN, EMPTY_PREFERENCES);

            // Both tokens must be stored; one without the other restores nothing.
            if (lastLoggedInToken == EMPTY_PREFERENCES || lastLoggedInRefreshToken == EMPTY_PREFERENCES)
            {
                return;
            }

            // On an Unknown device type an empty token with no claims is used, so all three claims
            // end up as empty strings.
            Token = DeviceInfo.DeviceType == DeviceType.Unknown ? new JwtSecurityToken() : new JwtSecurityTokenHandler().ReadJwtToken(lastLoggedInToken);

            LogedInUser.Token = lastLoggedInToken;

            LogedInUser.RefreshToken = lastLoggedInRefreshToken;

            // Claims are matched by their full claim-type URI; a missing claim becomes an empty
            // string below.
            var emailClaim = Token.Claims.FirstOrDefault(x => x.Type.ToString().Equals("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress"));

            var tenantClaim = Token.Claims.FirstOrDefault(x => x.Type.ToString().Equals("http://fenronix.at/identity/claims/tenant"));

            var vehicleClaim = Token.Claims.FirstOrDefault(x => x.Type.ToString().Equals("http://fenronix.at/identity/claims/VehicleNo"));

            EmailClaim = emailClaim == null ? string.Empty : emailClaim.Value;

            TenantClaim = tenantClaim == null ? string.Empty : tenantClaim.Value;

            VehicleClaim = vehicleClaim == null ? string.Empty : vehicleClaim.Value;

            OnLoginChanged?.Invoke(this, true);
            _connectionManager.StartListening();
        }

        public void SetTokens(string token, string refreshToken, bool lastLoginScanned)
        {
            // Preferences are written before parsing. If ReadJwtToken throws on a malformed token,
            // the new values stay stored while Token and the claims keep their earlier values.
            _Preferences.SetPreferences(LAST_LOGGED_IN_TOKEN, token);
            _Preferences.SetPreferences(LAST_LOGGED_IN_REFRESH_TOKEN, refreshToken);
            _Preferences.SetPreferences(LAST_LOGGED_IN_SCANNED, lastLoginScanned.ToString());
            IsLastLoginScanned = lastLoginScanned;

            Token = DeviceInfo.DeviceType == DeviceType.Unknown ? new JwtSecurityToken() : new JwtSecurityTokenHandler().ReadJwtToken(token);
            var emailClaim = Token.Claims.FirstOrDefault(x => x.Type.ToString().Equals("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress"));

            var tenantClaim = Token.Claims.FirstOrDefault(x => x.Type.ToString().Equals("http://fenronix.at/identity/claims/tenant"));

            var vehicleClaim = Token.Claims.FirstOrDefault(x => x.Type.ToString().Equals("http://fenronix.at/identity/claims/VehicleNo"));

            EmailClaim = emailClaim == null ? string.Empty : emailClaim.Value;

            TenantClaim = tenantClaim == null ? string.Empty : tenantClaim.Value;

            VehicleClaim = vehicleClaim == null ? string.Empty : vehicleClaim.Value;

            LogedInUser.Token = token;

            LogedInUser.RefreshToken = refreshToken;

            OnLoginChanged?.Invoke(this, true);
            _connectionManager.StartListening();
        }

        public string GetLastLoggedInUserMail()
        {
            // Reads the cache key, which Logout does not reset, so the previous email is still
            // returned after logout.
            var lastLoggedInUser = _Preferences.GetPreferences(LAST_LOGGED_IN_USER_CACHE, EMPTY_PREFERENCES);

            var loggedInMail = lastLoggedInUser != EMPTY_PREFERENCES ? lastLoggedInUser : string.Empty;
            return loggedInMail;
        }

        /// <summary>
        /// Looks up the entries written by TrySaveUserToPreferences. With the automatic-logon flag
        /// the stored password is accepted as is; otherwise it must equal the given one exactly.
        /// </summary>
        public async Task<UserDto> TryGetUserFromPreferences(UserDto userDto)
        {
            var email = userDto.Email + "-User";
            var password = userDto.Email + "-Password";
            var user = _Preferences.GetPreferences(email, EMPTY_PREFERENCES);
            // The message depends on connectivity: online it reports invalid credentials, offline
            // it reports that they could not be verified.
            if (user == EMPTY_PREFERENCES)
                throw new DriveNotFoundException(_connectionManager.IsConnectedToInternet
                    ? _localizationManager.GetTranslation(AppResources.Loginemailorpasswordnotvalid)
                    : _localizationManager.GetTranslation(AppResources.Error_NotAbleToVerifyUserNameAndPassword));
            try
            {
                var decodedPassword = Enigma.Decrypt(_Preferences.GetPreferences(password, ENQRYPTED_EMPTY_PREFERENCES));
                if (userDto.HaveAutomaticLogonFlag)
                {
                    if (LogedInUser != null)
                    {
                        LogedInUser.Email = user;
                        LogedInUser.Password = decodedPassword;
                        LogedInUser.HaveAutomaticLogonFlag = true;
                    }
                    else
                    {
                        LogedInUser = new UserDto { Email = user, Password = decodedPassword, HaveAutomaticLogonFlag = true };
                    }
                    // Returns LogedInUser, not the argument, so callers get the shared object.
                    return LogedInUser;
                }
                else
                {
                    // A null Password throws here and ends in the catch below, the same as a
                    // mismatch.
                    if (userDto.Password.Equals(decodedPassword))
                    {
                        if (LogedInUser != null)
                        {
                            LogedInUser.Email = user;
                            LogedInUser.Password = decodedPassword;
                        }
                        else
                        {
                            LogedInUser = new UserDto { Email = user, Password = decodedPassword };
                        }
                        return LogedInUser;
                    }
                    else
                    {
                        throw new DriveNotFoundException(_connectionManager.IsConnectedToInternet
                            ? _localizationManager.GetTranslation(AppResources.Loginemailorpasswordnotvalid)
                            : _localizationManager.GetTranslation(AppResources.Error_NotAbleToVerifyUserNameAndPassword));
                    }
                }
            }
            catch (Exception e)
            {
                // Also catches the mismatch exception thrown above, so every failure is logged and
                // surfaces as DriveNotFoundException with the connectivity-based message.
                e.LogError();
                throw new DriveNotFoundException(_connectionManager.IsConnectedToInternet
                    ? _localizationManager.GetTranslation(AppResources.Loginemailorpasswordnotvalid)
                    : _localizationManager.GetTranslation(AppResources.Error_NotAbleToVerifyUserNameAndPassword));
            }
        }

        /// <summary>
        /// Stores the email under both last-user keys, and the email and encrypted password under
        /// per-email keys; tokens are left alone. Any failure surfaces as ApplicationException with
        /// the invalid-email message.
        /// </summary>
        public async Task<bool> TrySaveUserToPreferences(UserDto userDto)
        {
            var email = userDto.Email + "-User";
            var password = userDto.Email + "-Password";
            try
            {
                this._Preferences.SetPreferences(LAST_LOGGED_IN_USER_CACHE, userDto.Email);
                this._Preferences.SetPreferences(LAST_LOGGED_IN_USER, userDto.Email);
                this._Preferences.SetPreferences(email, userDto.Email);
                this._Preferences.SetPreferences(password, Enigma.Encrypt(userDto.Password));

                App.UserMail = userDto.Email;
                return true;
            }
            catch (Exception e)
            {
                e.LogError();
                throw new ApplicationException(_localizationManager.GetTranslation(AppResources.Error_EmailAdressIsInvalid));
            }
        }

        public async Task<bool> Logout()
        {
            // A new object replaces LogedInUser, so code holding the old reference keeps the
            // previous data.
            this.LogedInUser = new UserDto();
            this.Token = null;
            App.UserMail = string.Empty;
            this._Preferences.SetPreferences(LAST_LOGGED_IN_TOKEN, EMPTY_PREFERENCES);
            this._Preferences.SetPreferences(LAST_LOGGED_IN_REFRESH_TOKEN, EMPTY_PREFERENCES);
            // The cache key and the per-email credentials are kept, so GetLastLoggedInUserMail and
            // offline checks for that email still work.
            this._Preferences.SetPreferences(LAST_LOGGED_IN_USER, EMPTY_PREFERENCES);
            this._Preferences.SetPreferences(LAST_LOGGED_IN_SCANNED, "false");
            OnLoginChanged?.Invoke(this, false);

            // Listening stops only after OnLoginChanged has been raised with false.
            _connectionManager.StopListening();

            AvailabilityHelper.Instance.ShowProfileImage = false;

            return true;
        }
    }
}
