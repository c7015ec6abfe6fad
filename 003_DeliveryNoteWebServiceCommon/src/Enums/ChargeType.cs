/*
 * Charge kinds; None is 0 even though it is declared fourth.
 */
namespace DeliveryNoteWebService.Common.Enums {
  public enum ChargeType {
    Quantity = 1,
    QuantityXDeliveryQuantity = 2,
    FixedQuantity = 3,
    None = 0,
    Position = 4,
    ExtraPays = 5,
  }
}
