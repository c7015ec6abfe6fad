/*
 * Order quantity units with fixed codes 3, 4, 7 and 26.
 */
namespace DeliveryNoteWebService.Common.Enums {
  public enum QuantityUnit {
    Kilogram = 3,
    Tons = 4,
    Cubicmeter = 7,
    Piece = 26,
  }
}
