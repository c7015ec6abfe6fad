/*
 * Stores a delivery note PDF's bytes and file name with the identifiers used to find it; the key
 * is the inherited Id, and DeliveryDateTime, the only non-nullable value, defaults to
 * DateTime.MinValue.
 */
using System;
using System.ComponentModel.DataAnnotations;
using DeliveryNoteWebService.Common.Entities;

namespace DeliveryNoteWebService.Common.Models
{
    public class DeliveryNotePdfModel : Entity
    {
        [MaxLength(50)]
        public string? CustomerSystemId { get; set; }

        [MaxLength(50)]
        public string? CompanyNo { get; set; }

        [MaxLength(50)]
        public string? DeliverynoteNo { get; set; }

        public DateTime DeliveryDateTime { get; set; }

        [MaxLength(50)]
        public string? PlantNo { get; set; }

        [MaxLength(255)]
        public string? Filename { get; set; }

        public byte[]? PDFData { get; set; }
    }
}
