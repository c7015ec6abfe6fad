/*
 * Release stages: Preliminary 0, Approved 1, Processed 2.
 */
namespace DeliveryNoteWebService.Common.Enums {
  public enum ReleaseStatus {
    Preliminary,
    Approved,
    Processed,
  }
}
