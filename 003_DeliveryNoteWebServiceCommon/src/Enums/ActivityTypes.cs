/*
 * Kinds of activity, with Unknown as the zero default.
 */
namespace DeliveryNoteWebService.Common.Enums {
  public enum ActivityTypes {
    Unknown,
    Break,
    Wait,
    Task,
  }
}
