using System;
using System.IdentityModel.Tokens.Jwt;
using System.Threading.Tasks;
using DeliveryNoteWebService.Common.Dtos;

namespace DeliverynoteOnGlass.Service
{
    /// <summary>
    /// Time and date patterns for formatting; German uses a 24-hour clock, English a 12-hour clock.
    /// </summary>
    public static class Constants 
    {
        public const string TIMEFORMAT_DE = "HH:mm";
        /// <summary>
        /// "hh" is the 12-hour form, so TIMEFORMAT_EN_UNIT ("tt", the AM/PM designator) must be
        /// appended or times become ambiguous.
        /// </summary>
        public const string TIMEFORMAT_EN = "hh:mm";
        public const string TIMEFORMAT_EN_UNIT = "tt";
        /// <summary>
        /// Day precedes month in both patterns; only the separator differs.
        /// </summary>
        public const string DATEFORMAT_DE = "dd.MM.yyyy";
        public const string DATEFORMAT_EN = "dd/MM/yyyy";
        /// <summary>
        /// Bare language code, so it matches any English culture rather than en-GB alone.
        /// </summary>
        public const string EN_CULTURE_CODE = "en";
    }

    /// <summary>
    /// Holds login state and the JWT used for backend calls, and raises events when login or
    /// backend availability changes.
    /// </summary>
    public interface ILoginManager
    {
        /// <summary>
        /// The logged in user.
        /// </summary>
        UserDto LogedInUser { get; }

        /// <summary>
        /// Indicates if a user is logged in.
        /// </summary>
        bool IsUserLoggedInOnApp { get; }

        /// <summary>
        /// Token to use for the next backend call.
        /// </summary>
        JwtSecurityToken Token { get; }

        /// <summary>
        /// Indicates if the current tokens are valid.
        /// </summary>
        bool IsTokenValid { get; }

        /// <summary>
        /// Indicates if the backend is available.
        /// </summary>
        bool IsBackendAvailable { get; set; }

        /// <summary>
        /// Is true if last login as qr-code
        /// </summary>
        bool IsLastLoginScanned { get; }

        /// <summary>
        /// Takes the V2 login
        /// </summary>
        bool TakeV2Login { get; }

        /// <summary>
        /// The email claim
        /// </summary>
        string EmailClaim { get; }

        /// <summary>
        /// The tenant claim
        /// </summary>
        string TenantClaim { get; }

        /// <summary>
        /// The vehicle claim
        /// </summary>
        string VehicleClaim { get; }

        /// <summary>
        /// Checks preferences and hopefully automatically logs in a user.
        /// </summary>
        Task<string> TryInternalSetLastLoggedInUser();

        /// <summary>
        /// Allows other code to set a proper jwt and refresh token.
        /// I.e. when QRCode login was successful.
        /// </summary>
        /// <param name="token">A proper Jwt.</param>
        /// <param name="refreshToken">A proper refresh token.</param>
        void SetTokens(string token, string refreshToken, bool lastLoginScanned);

        /// <summary>
        /// Allows code to read the name of the last logged in user.
        /// </summary>
        string GetLastLoggedInUserMail();

        /// <summary>
        /// Fills the preferences object with a user.
        /// </summary>
        /// <returns>True on success.</returns>
        Task<bool> TrySaveUserToPreferences(UserDto userDto);

        /// <summary>
        /// Tries to get user from preferences.
        /// </summary>
        Task<UserDto> TryGetUserFromPreferences(UserDto userDto);

        /// <summary>
        /// Logsout the user.
        /// </summary>
        Task<bool> Logout();

        /// <summary>
        /// Is raised if the connectivity to the backend is lost or restored.
        /// </summary>
        event EventHandler<bool> OnBackendAvailabilityChanged;

        /// <summary>
        /// Is raised if a user logs in or out.
        /// </summary>
        event EventHandler<bool> OnLoginChanged;
    }
}
