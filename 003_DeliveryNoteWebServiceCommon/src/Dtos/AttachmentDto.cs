/*
 * Carries one captured attachment, linked to a delivery note through company, plant and note
 * number, with production and capture times, coordinates, type, user mail and file name.
 */
using System;
using DeliveryNoteWebService.Common.Enums;

namespace DeliveryNoteWebService.Common.Dtos
{
    public class AttachmentDto
    {
        public int BackendId { get; set; }

        public string CustomerSystemId { get; set; }
        
        public string CompanyNo { get; set; }

        public string PlantNo { get; set; }

        public string DeliverynoteNo { get; set; }

        public DateTime ProductionDateTime { get; set; }

        public DateTime CaptureTimestamp { get; set; }

        public double Longitude { get; set; }

        public double Latitude { get; set; }

        public AttachmentType AttachmentType { get; set; }

        /// <summary>
        /// Both payload strings are nullable, so an attachment may travel with its metadata only.
        /// </summary>
        public string? ThumbnailData { get; set; }

        public string? AttachmentData { get; set; }

        public string UserMail { get; set; }

        public string FileName { get; set; }
    }
}
