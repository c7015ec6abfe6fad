/*
 * Carries a handwritten notice as raw bytes, null until assigned.
 */
namespace DeliverynoteOnGlass.Dtos
{
    public class NoticeDto
    {
        public byte[] HandwrittenNotice { get; set; }

    }
}
