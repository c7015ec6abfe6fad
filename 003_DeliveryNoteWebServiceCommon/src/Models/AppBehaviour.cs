/*
 * Persists a named behaviour payload per tenant; tenant name and name are limited to 200
 * characters, and all three text columns are required.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DeliveryNoteWebService.Common.Entities;

namespace DeliveryNoteWebService.Common.Models
{
    public class AppBehaviour : Entity
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("app_behaviour_id")]
        public override int Id { get; set; }

        [Column("app_behaviour_tenant_name")]
        [MaxLength(200)]
        [Required]
        public string TenantName { get; set; }

        [Column("app_behaviour_name")] [MaxLength(200)] [Required]
        public string Name { get; set; }

        /// <summary>
        /// The payload has no length limit here, unlike the two name columns above.
        /// </summary>
        [Column("app_behaviour_payload")] [Required]
        public string PayLoad { get; set; }
    }
}
