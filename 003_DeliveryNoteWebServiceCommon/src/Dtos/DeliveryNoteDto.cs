/*
 * Wraps a DeliveryNoteRootDto together with its DeliveryNoteType and a WorkType.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    using DeliveryNoteWebService.Common.Enums;

    public class DeliveryNoteDto
    {
        public DeliveryNoteType NoteType { get; set; }

        public DeliveryNoteRootDto Note { get; set; }

        public WorkType WorkType { get; set; }
    }
}
