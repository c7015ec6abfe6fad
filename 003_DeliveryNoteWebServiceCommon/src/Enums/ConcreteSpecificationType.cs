/*
 * Specification kinds: Concrete 0, Mortar 1, Gravel 2, Dump 3.
 */
namespace DeliveryNoteWebService.Common.Enums {
  public enum ConcreteSpecificationType {
    Concrete,
    Mortar,
    Gravel,
    Dump,
  }
}
