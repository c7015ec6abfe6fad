/*
 * Carries one activity line: an article id, a foreign delivery number, material text, a quantity
 * and a sort position.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    public class ActivityDto
    {
        public int ArticleId { get; set; }

        public string ForeignDeliveryNo { get; set; }

        public string Material { get; set; }

        public double Quantity { get; set; }

        public int SortOrder { get; set; }
    }
}
