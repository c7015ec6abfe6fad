/*
 * Maps a row of the Articles table: tenant, company and optional plant, article number,
 * description, unit, type and charge type, plus the surcharges and activities attached to the
 * article.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using DeliveryNoteWebService.Common.Entities;
using DeliveryNoteWebService.Common.Enums;

namespace DeliveryNoteWebService.Common.Models
{
    [Table("Articles")]
    public class ArticleModel : Entity
    {
        /// <summary>
        /// Backing field for Id; the accessors only pass the value through.
        /// </summary>
        private int _id;

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Column("articles_id")]
        public override int Id
        {
            get => _id;
            set => _id = value;
        }

        [Column("articles_tenant_name")]
        [Required]
        [MaxLength(50)]
        public string TenantName { get; set; }

        /// <summary>
        /// The only optional text column: it has no Required attribute and a nullable type.
        /// </summary>
        [Column("articles_plant_no")]
        [MaxLength(50)]
        public string? PlantNo { get; set; }

        [Column("articles_company_no")]
        [Required]
        [MaxLength(50)]
        public string CompanyNo { get; set; }

        [Column("articles_article_no")]
        [Required]
        [MaxLength(50)]
        public string ArticleNo { get; set; }

        /// <summary>
        /// Descriptions may hold up to 255 characters, while the number and name columns above
        /// allow 50.
        /// </summary>
        [Column("articles_article_description")]
        [Required]
        [MaxLength(255)]
        public string ArticleDescription { get; set; }

        [Column("articles_article_unit")]
        [Required]
        public ArticleUnit Unit { get; set; }

        [Column("articles_article_type")]
        [Required]
        public ArticleType Type { get; set; }

        [Column("articles_charge_type")]
        [Required]
        public ChargeType ChargeType { get; set; }

        /// <summary>
        /// These navigation collections are not initialised, so they stay null unless assigned or
        /// loaded with the article.
        /// </summary>
        public List<SurchargeModel> Surcharges { get; set; }

        public List<ActivityModel> Activities { get; set; }
    }
}
