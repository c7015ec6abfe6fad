/*
 * Holds an access token, a refresh token and an expiration time.
 */
using System;

namespace DeliveryNoteWebService.Common.Dtos
{
    public class LoginTokenDto
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public DateTime Expiration { get; set; }
    }
}
