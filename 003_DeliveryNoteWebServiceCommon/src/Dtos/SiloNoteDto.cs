/*
 * Describes a silo transport note. On top of the fields inherited from DeliveryNoteRootDto, it
 * adds the silo action, three weights and the weighing reference numbers. It also holds the silo
 * itself and full contact details for the customer and construction site the silo comes from.
 */
using DeliveryNoteWebService.Common.Entities;
using DeliveryNoteWebService.Common.Enums;

namespace DeliveryNoteWebService.Common.Dtos {
  /// <summary>
  /// Implementing INoteRootDto lets code that holds notes only through the interface get this
  /// concrete type back through Parse.
  /// </summary>
  public class SiloNoteDto : DeliveryNoteRootDto, INoteRootDto {

    public SiloTransportActionType SiloTransportActionType { get; set; }
    /// <summary>
    /// The three weights are independent settable values; nothing here derives Nettoweight from
    /// Bruttoweight minus Taraweight, so whoever fills the note must keep them consistent.
    /// </summary>
    public double Nettoweight { get; set; }
    public double Taraweight { get; set; }
    public double Bruttoweight { get; set; }
    public string WeighingreferenceNo { get; set; }
    public string WeighingReferenceNoSecondWeighing { get; set; }
    public string ForeignWeighingReferenceNo { get; set; }
    public string SiloNo { get; set; }
    public string SiloName { get; set; }
    public string SiloTypeNo { get; set; }
    public string SiloTypeName { get; set; }
    public string SiloSourceCustomerNo { get; set; }
    public string SiloSourceCustomerAddressLine1 { get; set; }
    public string SiloSourceCustomerAddressLine2 { get; set; }
    public string SiloSourceCustomerStreet { get; set; }
    public string SiloSourceCustomerLocation { get; set; }
    public string SiloSourceCustomerPostalCode { get; set; }
    public string SiloSourceCustomerCountry { get; set; }
    public string SiloSourceCustomerMail { get; set; }
    public string SiloSourceCustomerPhone { get; set; }
    public string SiloSourceCustomerMobile { get; set; }
    public string SiloSourceCustomerFax { get; set; }
    public string SiloSourceCustomerUidNo { get; set; }
    public string SiloSourceConstructionSiteNo { get; set; }
    public string SiloSourceConstructionSiteAddressLine1 { get; set; }
    public string SiloSourceConstructionSiteAddressLine2 { get; set; }
    public string SiloSourceConstructionSiteStreet { get; set; }
    public string SiloSourceConstructionSiteLocation { get; set; }
    public string SiloSourceConstructionSitePostalCode { get; set; }
    public string SiloSourceConstructionSiteCountry { get; set; }
    public string SiloSourceConstructionSiteMail { get; set; }
    public string SiloSourceConstructionSitePhone { get; set; }
    public string SiloSourceConstructionSiteMobile { get; set; }
    public string SiloSourceConstructionSiteFax { get; set; }
    public string SiloSourceConstructionSiteContact { get; set; }

    /// <summary>
    /// Casts this instance through object to T. It returns the same object, not a copy, when T is
    /// SiloNoteDto or one of its base classes or interfaces, and throws InvalidCastException for
    /// any other T.
    /// </summary>
    public T Parse<T>() => (T)(object)this;
  }
}
