/*
 * A refresh token as raw bytes, paired with an email address.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    public class RefreshTokenDto
    {
        public byte[] RefreshToken { get; set; }
        public string Email { get; set; }
    }
}
