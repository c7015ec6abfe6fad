/*
 * JSON shapes for a refresh token reply, plus a variant that also carries the login history.
 */
using DeliveryNoteWebService.Common.Dtos;
using Newtonsoft.Json;

namespace DeliverynoteOnGlass.Service
{
    public class Token
    {
        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }
    }

    public class TokenWithHistory : Token
    {
        [JsonProperty("login_history")]
        public LoginHistoryDto LoginHistory { get; set; }
    }
}
