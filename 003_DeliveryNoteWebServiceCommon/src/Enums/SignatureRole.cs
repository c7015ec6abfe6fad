/*
 * Signing roles: Operator 0, Driver 1, Recipient 2.
 */
namespace DeliveryNoteWebService.Common.Enums {
  public enum SignatureRole {
    Operator,
    Driver,
    Recipient,
  }
}
