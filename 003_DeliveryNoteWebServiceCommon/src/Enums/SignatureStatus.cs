/*
 * Signature states 1 to 3; no member has value 0.
 */
namespace DeliveryNoteWebService.Common.Enums {
  public enum SignatureStatus {
    Signed = 1,
    NotSigned = 2,
    MayNotSign = 3,
  }
}
