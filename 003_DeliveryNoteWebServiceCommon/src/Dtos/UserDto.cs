/*
 * Login user record; Newtonsoft.Json skips Token, RefreshToken and HaveAutomaticLogonFlag when
 * serializing and deserializing, but includes Password.
 */
using Newtonsoft.Json;

namespace DeliveryNoteWebService.Common.Dtos {
  public class UserDto {
    public long Id { get; set; }
    public string Email { get; set; }
    public string Password { get; set; }
    [JsonIgnore]
    public string Token { get; set; }
    [JsonIgnore]
    public string RefreshToken { get; set; }
    [JsonIgnore]
    public bool HaveAutomaticLogonFlag { get; set; }

    public UserDto() { }
  }
}
