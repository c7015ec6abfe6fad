/*
 * A stored comment message for one tenant and one note type, with its id.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    public class CommentTemplateDto
    {
        public int Id { get; set; }

        public int TenantId { get; set; }

        public string TenantName { get; set; }

        public int NoteType { get; set; }

        public string Message { get; set; }
    }
}
