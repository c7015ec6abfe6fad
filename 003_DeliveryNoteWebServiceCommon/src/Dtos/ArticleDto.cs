/*
 * Plain transfer shape of an article: tenant, company and optional plant, article number,
 * description, unit, type, charge type and an integer NoteTypes value.
 */
using DeliveryNoteWebService.Common.Enums;

namespace DeliveryNoteWebService.Common.Dtos
{
    public class ArticleDto
    {
        public int Id { get; set; }

        public string TenantName { get; set; }

        public string? PlantNo { get; set; }

        public string CompanyNo { get; set; }

        public string ArticleNo { get; set; }

        public string ArticleDescription { get; set; }

        public ArticleUnit Unit { get; set; }

        public ArticleType Type { get; set; }

        public int NoteTypes { get; set; }

        public ChargeType ChargeType
        {
            get; set;
        }
    }

    /// <summary>
    /// Extends the article with an integer activity type, so one object carries both article and
    /// activity fields.
    /// </summary>
    public class ArticleActivityDto : ArticleDto
    {
        public int ActivityType { get; set; }
    }
}
