/*
 * Holds a capture time and a 64-bit hash value for a thumbnail.
 */
using System;

namespace DeliveryNoteWebService.Common.Dtos
{
    public class AttachmentDefinitionDto
    {
        public DateTime CapturedTimestamp { get; set; }

        public long HashCodeThumbnail { get; set; }
    }
}
