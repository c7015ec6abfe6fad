/*
 * Delivery kinds: Collection 0, Delivery 1, COMPANYUSE 2.
 */
namespace DeliveryNoteWebService.Common.Enums {
  public enum DeliveryType {
    Collection,
    Delivery,
    COMPANYUSE = 2,
  }
}
