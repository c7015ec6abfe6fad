using System;
using DeliveryNoteWebService.Common.Entities;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DeliveryNoteWebService.RepoService.Repository.Entities
{
    /// <summary>
    /// Gibt das Datenbankobjekt für Anhänge wieder.
    /// </summary>
    /// <seealso cref="DeliveryNoteWebService.Common.Entities.Entity" />
    public class AttachmentEntity : Entity
    {
        /// <summary>
        /// Ruft die ID ab oder legt sie fest.
        /// </summary>
        /// <value>ID.</value>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("attachment_id")]
        public override int Id { get; set; }

        /// <summary>
        /// Ruft die Kundennummer ab oder legt sie fest.
        /// </summary>
        /// <value>CustomerSystemId.</value>
        [MaxLength(50)]
        [Column("attachment_tenant")]
        public string CustomerSystemId { get; set; }

        /// <summary>
        /// Ruft die Firmennummer ab oder legt sie fest.
        /// </summary>
        /// <value>CompanyNo.</value>
        [MaxLength(50)]
        [Column("attachment_company_no")]
        public string CompanyNo { get; set; }

        /// <summary>
        /// Ruft die Anlagennummer ab oder legt sie fest.
        /// </summary>
        /// <value>PlantNo.</value>
        [MaxLength(50)]
        [Column("attachment_plant_no")]
        public string PlantNo { get; set; }

        /// <summary>
        /// Ruft die Lieferscheinnummer ab oder legt sie fest.
        /// </summary>
        /// <value>DeliverynoteNo.</value>
        [MaxLength(50)]
        [Column("attachment_note_No")]
        public string DeliverynoteNo { get; set; }

        /// <summary>
        /// Ruft den Dateinamen ab oder legt ihn fest.
        /// </summary>
        /// <value>FileName.</value>
        [MaxLength(256)]
        [Column("attachment_file_name")]
        public string FileName { get; set; }

        /// <summary>
        /// Ruft den Zeitstempel ab oder legt ihn fest.
        /// </summary>
        /// <value>CaptureTimestamp.</value>
        [Column("attachment_capture_timestamp")]
        public DateTime CaptureTimestamp { get; set; }

        /// <summary>
        /// Ruft den Längengrad der Aufnahme ab oder legt ihn fest.
        /// </summary>
        /// <value>Longitude.</value>
        [Column("attachment_capture_longitude")]
        public double Longitude { get; set; }

        /// <summary>
        /// Ruft den Breitengrad der Aufnahme ab oder legt ihn fest.
        /// </summary>
        /// <value>Latitude.</value>
        [Column("attachment_capture_latitude")]
        public double Latitude { get; set; }

        /// <summary>
        /// Ruft die Anhangsart ab oder legt sie fest.
        /// </summary>
        /// <value>AttachmentType.</value>
        [Column("attachment_type")]
        public int AttachmentType { get; set; }

        /// <summary>
        /// Ruft den Pfad zum Minaturbild ab oder legt diesen fest.
        /// </summary>
        /// <value>ThumbnailPath.</value>
        [Column("attachment_storage_thumbnail_path")]
        public string ThumbnailPath { get; set; }

        /// <summary>
        /// Ruft den Pfad zum Anhang ab oder legt diesen fest.
        /// </summary>
        /// <value>AttachmentPath.</value>
        [Column("attachment_storage_path")]
        public string AttachmentPath { get; set; }

        /// <summary>
        /// Ruft die E-Mail-Adresse des Benutzers ab oder legt sie fest.
        /// </summary>
        /// <value>UserMail.</value>
        [Column("attachment_user_mail")]
        public string UserMail { get; set; }
        
        /// <summary>
        /// Get or set production date and time of delivery note
        /// </summary>
        [Column("attachment_deliverynote_production_date_time")]
        public DateTime ProductionDateTime { get; set; }
    }
}
