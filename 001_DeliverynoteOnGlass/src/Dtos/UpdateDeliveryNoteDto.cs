/*
 * Update payload for one delivery note: the initializers leave the id 0 and the other references
 * null, and the nullable IsMarkedAsDone can be left unset instead of false.
 */
using System.Collections.Generic;
using DeliveryNoteWebService.Common.Dtos;

namespace DeliverynoteOnGlass.Dtos
{
    public class UpdateDeliveryNoteDto
    {
        public int DeliveryNoteId { get; set; } = default;

        public List<SignatureDto> Signatures { get; set; } = default;

        public UpdateTimestampsInDeliveryDto TimeStamps { get; set; } = default;

        public NoticeDto HandwrittenNotice { get; set; } = default;
        public bool? IsMarkedAsDone { get; set; }
    }
}
