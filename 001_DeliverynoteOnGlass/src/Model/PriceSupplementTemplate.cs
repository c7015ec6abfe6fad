/*
 * SQLite row describing a price supplement article configured for a tenant, plant and company,
 * with its unit, type, charge type and modification time.
 */
using DeliveryNoteWebService.Common.Enums;
using Newtonsoft.Json;
using SQLite;
using System;

namespace DeliverynoteOnGlass.Model
{
    [Table("PriceSupplementTemplate")]
    public class PriceSupplementTemplate
    {
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Kept apart from the auto-incremented local Id.
        /// </summary>
        public int OriginalId { get; set; }

        public string TenantName { get; set; }

        public string PlantNo { get; set; }

        public string CompanyNo { get; set; }

        public string ArticleNo { get; set; }

        public string ArticleDescription { get; set; }

        public ArticleUnit Unit { get; set; }

        public ArticleType Type { get; set; }

        public int NoteTypes { get; set; }

        public ChargeType ChargeType { get; set; }

        public DateTime ModificationDateTime { get; set; }

        [JsonIgnore]
        public bool IsSkipArticle { get; set; }
    }
}
