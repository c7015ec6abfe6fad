/*
 * SQLite row model for an activity template. It stores article data per tenant, plant and company,
 * the unit, article type and activity type, and a modification timestamp.
 */
namespace DeliverynoteOnGlass.Model
{
    using System;
    using DeliveryNoteWebService.Common.Enums;
    using SQLite;

    [Table("ActivityTemplate")]
    public class ActivityTemplate
    {
        /// <summary>
        /// SQLite assigns this local key on insert, separately from OriginalId.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int OriginalId { get; set; }

        public string TenantName { get; set; }

        public string PlantNo { get; set; }

        public string CompanyNo { get; set; }

        public string ArticleNo { get; set; }

        public string ArticleDescription { get; set; }

        public ArticleUnit Unit { get; set; }

        public ArticleType Type { get; set; }

        public ActivityTypes ActivityType { get; set; }

        public DateTime ModificationDateTime { get; set; }
    }
}
