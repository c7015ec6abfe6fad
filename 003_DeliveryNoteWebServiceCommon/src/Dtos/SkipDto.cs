/*
 * Describes one skip article line on a note: article number, description, unit, type, charge type,
 * quantity, material and foreign delivery number, plus an AddByApp flag and a SortOrder that
 * defaults to 0.
 */
using DeliveryNoteWebService.Common.Enums;

namespace DeliveryNoteWebService.Common.Dtos {
  public class SkipDto {
    public int Id { get; set; }
    public int OriginalId { get; set; }
    public string ArticleNo { get; set; }
    public string ArticleDescription { get; set; }
    public ArticleUnit Unit { get; set; }
    public ArticleType Type { get; set; }
    public ChargeType ChargeType { get; set; }
    public double Quantity { get; set; }
    public bool AddByApp { get; set; }
    public string ForeignDeliveryNo { get; set; }
    public string Material { get; set; }
    public int SortOrder { get; set; } = 0;
  }
}
