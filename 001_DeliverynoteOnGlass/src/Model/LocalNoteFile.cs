/*
 * SQLite row holding a delivery note's PDF as a string, with the note's keys, its delivery time
 * and the backend id and modification date.
 */
using SQLite;
using System;

namespace DeliverynoteOnGlass.Model
{
    [Table("LocalNoteFile")]
    public class LocalNoteFile
    {
        /// <summary>
        /// Not auto-incremented, so Id has to be set before inserting.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
        public int DeliveryNoteId { get; set; }
        public string CustomerSystemId { get; set; }
        public string CompanyNo { get; set; }
        public string DeliverynoteNo { get; set; }
        public DateTime DeliveryDateTime { get; set; }
        public string PlantNo { get; set; }
        public string Filename { get; set; }
        public string PDFData { get; set; }
        public int BackendId { get; set; }
        public DateTime BackendModifiedDate { get; set; }
    }
}
