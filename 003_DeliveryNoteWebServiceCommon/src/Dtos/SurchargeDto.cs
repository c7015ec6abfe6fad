/*
 * Describes one surcharge article line with article data, unit, type, charge type, quantity, an
 * AddByApp flag and a SortOrder defaulting to 0.
 */
using DeliveryNoteWebService.Common.Enums;

namespace DeliveryNoteWebService.Common.Dtos {
  public class SurchargeDto {
    public int Id { get; set; }
    public int OriginalId { get; set; }
    public string ArticleNo { get; set; }
    public string ArticleDescription { get; set; }
    public ArticleUnit Unit { get; set; }
    public ArticleType Type { get; set; }
    public ChargeType ChargeType { get; set; }
    public double Quantity { get; set; }
    public bool AddByApp { get; set; }
    public int SortOrder { get; set; } = 0;
  }
  /// <summary>
  /// Adds nothing to SurchargeDto; the Obsolete attribute makes the compiler warn wherever it is
  /// used.
  /// </summary>
  [System.Obsolete]
  public class SurchargesDto : SurchargeDto {
  }
}
