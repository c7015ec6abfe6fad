/*
 * Article kinds; values run 0 to 3, then 5 to 8, with none at 4.
 */
namespace DeliveryNoteWebService.Common.Enums {
  public enum ArticleType {
    AdditionalCharge,
    ConcreteSpecification,
    AdditionalQuantity,
    MaterialChange,
    SilotransportArticle = 5,
    SkipArticle = 6,
    HiddenTextBlock = 7,
    SurchargeFree = 8,
  }
}
