/*
 * Contract for entities identified by a settable integer Id.
 */
namespace DeliveryNoteWebService.Common.Entities {
  public interface IEntity {
    int Id { get; set; }
  }
}
