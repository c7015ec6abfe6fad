/*
 * Contract shared by note DTOs: a settable integer Id and a generic Parse<T> conversion.
 */
namespace DeliveryNoteWebService.Common.Dtos {
  public interface INoteRootDto {
    int Id { get; set; }
    T Parse<T>();
  }
}
