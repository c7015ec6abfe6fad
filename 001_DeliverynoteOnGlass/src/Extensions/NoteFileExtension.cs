/*
 * Maps between the local note-file model and the web service PDF DTO in both directions, and
 * returns null for null input.
 */
using DeliveryNoteWebService.Common.Dtos;
using DeliverynoteOnGlass.Model;
using System;

namespace DeliverynoteOnGlass.Extensions
{
    public static class NoteFileExtension
    {
        public static DeliveryNotePdfDto ToDto(this LocalNoteFile noteFile)
        {
            if (noteFile == null)
            {
                return null;
            }

            // The model's Id goes back into the DTO Id and BackendModifiedDate becomes
            // ModifiedDate; BackendId and DeliveryNoteId are not carried over.
            return new DeliveryNotePdfDto
            {
                Id = noteFile.Id,
                CompanyNo = noteFile.CompanyNo,
                CustomerSystemId = noteFile.CustomerSystemId,
                DeliveryDateTime = noteFile.DeliveryDateTime,
                DeliverynoteNo = noteFile.DeliverynoteNo,
                Filename = noteFile.Filename,
                PlantNo = noteFile.PlantNo,
                PDFData = noteFile.PDFData,
                ModifiedDate = noteFile.BackendModifiedDate
            };
        }

        /// <summary>
        /// deliveryNoteId becomes both Id and DeliveryNoteId of the model, while the DTO's own Id
        /// is kept as BackendId.
        /// </summary>
        public static LocalNoteFile ToModel(this DeliveryNotePdfDto pdf, int deliveryNoteId)
        {
            if (pdf == null)
            {
                return null;
            }

            return new LocalNoteFile
            {
                Id = deliveryNoteId,
                CompanyNo = pdf.CompanyNo,
                CustomerSystemId = pdf.CustomerSystemId,
                DeliveryDateTime = pdf.DeliveryDateTime,
                DeliverynoteNo = pdf.DeliverynoteNo,
                Filename = pdf.Filename,
                PlantNo = pdf.PlantNo,
                PDFData = pdf.PDFData,
                DeliveryNoteId = deliveryNoteId,
                BackendId = (int)pdf.Id,
                BackendModifiedDate = pdf.ModifiedDate ?? DateTime.Now
            };
        }
    }
}
