/*
 * Row of the SkipTemplate table per tenant, plant and company; same columns as
 * PriceSupplementTemplate except a single NoteType and no IsSkipArticle flag.
 */
using DeliveryNoteWebService.Common.Enums;
using SQLite;
using System;

namespace DeliverynoteOnGlass.Model
{
    [Table("SkipTemplate")]
    public class SkipTemplate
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

        public int NoteType { get; set; }

        public ChargeType ChargeType { get; set; }

        public DateTime ModificationDateTime { get; set; }
    }
}
