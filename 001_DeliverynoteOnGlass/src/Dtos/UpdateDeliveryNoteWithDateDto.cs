/*
 * Same shape as UpdateDeliveryNoteDto except that Timestamps uses
 * UpdateDateTimesInDeliveryNoteDto; every property starts at 0 or null, IsMarkedAsDone included.
 */
using System.Collections.Generic;
using DeliveryNoteWebService.Common.Dtos;

namespace DeliverynoteOnGlass.Dtos
{
    public class UpdateDeliveryNoteWithDateDto
    {
        public int DeliveryNoteId { get; set; } = default;

        public List<SignatureDto> Signatures { get; set; } = default;

        public UpdateDateTimesInDeliveryNoteDto Timestamps { get; set; } = default;

        public NoticeDto HandwrittenNotice { get; set; } = default;
        public bool? IsMarkedAsDone { get; set; }
    }
}
