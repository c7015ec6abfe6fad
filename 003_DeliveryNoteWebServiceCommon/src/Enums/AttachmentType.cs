/*
 * Attachment kinds; Image, value 0, is the only member.
 */
namespace DeliveryNoteWebService.Common.Enums {
  public enum AttachmentType {
    Image,
  }
}
