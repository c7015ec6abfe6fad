/*
 * Maps a per-tenant comment template row (name, note type and message text) for Entity Framework,
 * with the tenant id as the database-generated key.
 */
using DeliveryNoteWebService.Common.Entities;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DeliveryNoteWebService.Models
{
    public class CommentTemplate : Entity
    {
        /// <summary>
        /// Excluded from mapping; it only aliases TenantId, so Entity's Id reads and writes the
        /// identity key.
        /// </summary>
        [NotMapped]
        public override int Id { get => TenantId; set => TenantId = value; }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("tenant_id")]
        public int TenantId { get; set; }
        [Column("tenant_name")]
        [Required]
        public string TenantName { get; set; }
        [Column("tenant_note_type")]
        [Required]
        public int NoteType { get; set; }
        [Column("tenant_template")]
        [Required]
        public string Message { get; set; }
    }
}
