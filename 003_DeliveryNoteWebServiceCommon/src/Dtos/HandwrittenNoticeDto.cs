/*
 * Carries a handwritten notice on its own as raw bytes.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    public class HandwrittenNoticeDto
    {
        public byte[] HandwrittenNotice { get; set; }
    }
}
