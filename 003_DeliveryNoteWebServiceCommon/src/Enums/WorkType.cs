/*
 * Work state: Ongoing 0 or Finished 1.
 */
namespace DeliveryNoteWebService.Common.Enums {
  public enum WorkType {
    Ongoing,
    Finished,
  }
}
