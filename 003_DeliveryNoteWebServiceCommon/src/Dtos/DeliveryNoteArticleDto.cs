/*
 * One article line on a delivery note: its number, name and quantity, with enums giving the unit,
 * charge type and article type.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    using DeliveryNoteWebService.Common.Enums;

    public class DeliveryNoteArticleDto
    {
        public string No { get; set; }

        public string Name { get; set; }

        public double Quantity { get; set; }

        public ArticleUnit ArticleUnit { get; set; }

        public ChargeType ChargeType { get; set; }

        public ArticleType ArticleType { get; set; }
    }
}
