/*
 * Units for a set-value row, numbered 1 to 3, with no zero member.
 */
namespace DeliveryNoteWebService.Common.Enums {
  public enum SetValueRowUnit {
    Percent = 1,
    Liter = 2,
    Cubicmeter = 3,
  }
}
