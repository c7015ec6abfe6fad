/*
 * Material kinds numbered 1 to 6, with no member at 4.
 */
namespace DeliveryNoteWebService.Common.Enums {
  public enum MaterialType {
    Aggregate = 1,
    Admixture = 2,
    Addition = 3,
    Binder = 5,
    Water = 6,
  }
}
