/*
 * SQLite row for a captured attachment of a delivery note: raw bytes and a thumbnail, the capture
 * position and time, and the keys of the note it belongs to. BackendId, IsSyncedToBackend and
 * IsMarkedForDeletion record its sync state next to the local auto-incremented Id.
 */
using SQLite;

namespace DeliverynoteOnGlass.Model
{
    [Table("LocalNoteAttachment")]
    public class LocalNoteAttachment
    {
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }
        public int BackendId { get; set; }
        public bool IsSyncedToBackend { get; set; }
        public string DeliveryNoteNo { get; set; }
        public int DeliveryNoteId { get; set; }
        public string CustomerSystemId { get; set; }
        public string CompanyNo { get; set; }
        public string PlantNo { get; set; }
        public System.DateTime ProductionDateTime { get; set; }
        public System.DateTime CaptureTimeStamp { get; set; }
        public Enums.AttachmentType AttachmentType { get; set; }
        /// <summary>
        /// Byte arrays are stored as blobs inside the row itself.
        /// </summary>
        public byte[] AttachmentData { get; set; }
        public byte[] Thumbnail { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public string FileName { get; set; }

        public bool IsMarkedForDeletion { get; set; }
    }
}
