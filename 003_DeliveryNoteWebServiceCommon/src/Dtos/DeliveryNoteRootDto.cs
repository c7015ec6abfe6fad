/*
 * The common delivery note shape shared by ConcreteNoteDto, PumpNoteDto and HourlyPaidTaskDto, and
 * carried whole in NoteActionDto and DeliveryNoteDto. It gathers header, customer, site,
 * distributor, vehicle, driver, material, article and signature data, along with template arrays
 * and an attached DeliveryNotePdfDto. Nearly all value-type members are non-nullable, so an unset
 * quantity reads as 0, a TimeSpan as TimeSpan.Zero and a DateTime as DateTime.MinValue. Derived
 * types redeclare some members, so which property is read can depend on the static type of the
 * reference.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    using System;
    using System.Collections.Generic;
    using DeliveryNoteWebService.Common.Enums;

    public class DeliveryNoteRootDto
    {
        public int Id { get; set; }
        public int AppDatabaseId { get; set; }
        public double DeliveryQuantity { get; set; }
        public QuantityUnit QuantityUnit { get; set; }
        public string ConstructionSiteAddressLine1 { get; set; }
        public string ConcreteSpecificationName { get; set; }
        public string VehicleLicenseNumber { get; set; }
        public string VehicleNo { get; set; }
        public string ProductionOrderDeliveryNoteText { get; set; }
        public SignatureStatus OperatorSignatureStatus { get; set; }
        public SignatureStatus DriverSignatureStatus { get; set; }
        public SignatureStatus CustomerSignatureStatus { get; set; }
        public int AdditionalWaterOnSite { get; set; }
        /// <summary>
        /// The site times are TimeSpan values with no date part. PumpNoteDto hides
        /// ConstructionSiteDepartureDateTime with a nullable redeclaration, so a value set through
        /// a PumpNoteDto reference is not visible here.
        /// </summary>
        public TimeSpan ConstructionSiteArrivalDateTime { get; set; }
        public TimeSpan ConstructionSiteWaitingForDischargingDateTime { get; set; }
        public TimeSpan ConstructionSiteDischargingDateTimeBegin { get; set; }
        public TimeSpan ConstructionSiteDischargingDateTimeEnd { get; set; }
        /// <summary>
        /// Same-named properties in HourlyPaidTaskDto hide these. Through a DeliveryNoteRootDto
        /// reference, these read the base values, which stay DateTime.MinValue unless set on the
        /// base.
        /// </summary>
        public DateTime OrderConstructionSiteTime { get; set; }
        public DateTime OrderConstructionSiteTimeEnd { get; set; }
        public TimeSpan ConstructionSiteDepartureDateTime { get; set; }
        public TimeSpan ConstructionSiteIdleTime { get; set; }
        public double ReturnConcreteQuantity { get; set; }
        public byte[] HandwrittenNotice { get; set; }
        /// <summary>
        /// The coordinates default to 0.0 when unset, unlike the nullable pair in
        /// DeliveryNoteBaseDto.
        /// </summary>
        public double ConstructionSiteUnloadingpointLongitude { get; set; }
        public double ConstructionSiteUnloadingpointLatitude { get; set; }
        public string ConstructionSiteUnloadingpointName { get; set; }
        public string ConstructionSiteStreet { get; set; }
        public string ConstructionSitePostalCode { get; set; }
        public string ConstructionSiteLocation { get; set; }
        public DeliveryType DeliveryType { get; set; }
        public string DayOrderNo { get; set; }
        public DateTime ProductionDateTime { get; set; }
        public DateTime DeliveryDate { get; set; }
        public string No { get; set; }
        public DateTime DayOrderOrderedFirstSiteTime { get; set; }
        public DateTime DayOrderOrderedFirstSiteTimeEnd { get; set; }
        public DateTime ConcreteJourneyThereEndTargetTime { get; set; }
        public string PlantName { get; set; }
        public string CustomerPostalCode { get; set; }
        public string CustomerLocation { get; set; }
        public string CustomerStreet { get; set; }
        public string CustomerAddressLine2 { get; set; }
        public string CustomerAddressLine1 { get; set; }
        public string Orderer { get; set; }
        public string ConstructionSiteAddressLine2 { get; set; }
        public string DistributorAddressLine2 { get; set; }
        public string DistributorAddressLine1 { get; set; }
        public string DistributorLocation { get; set; }
        public string DistributorPostalCode { get; set; }
        public string DistributorStreet { get; set; }
        public string DriverName { get; set; }
        /// <summary>
        /// These lists and arrays are null unless assigned.
        /// </summary>
        public List<DeliveryNoteMaterialDto> Admixtures { get; set; }
        public List<DeliveryNoteMaterialDto> CementAndAdditives { get; set; }
        public List<DeliveryNoteArticleDto> Articles { get; set; }
        public string ConcreteClass { get; set; }
        public string RecyclingClass { get; set; }
        public string ChloridClass { get; set; }
        public string OrderedVehicleTypeNo { get; set; }
        public string OrderedVehicleTypeName { get; set; }
        public string OrderedVehicleTypeShortName { get; set; }
        public byte[] OperatorSignature { get; set; }
        public byte[] DriverSignature { get; set; }
        public byte[] RecipientSignature { get; set; }
        /// <summary>
        /// The signature timestamps are DateTime.MinValue until set. Signature bytes and timestamps
        /// are separate members, so setting one does not change the other.
        /// </summary>
        public DateTime OperatorSignatureTimestamp { get; set; }
        public DateTime DriverSignatureTimestamp { get; set; }
        public DateTime RecipientSignatureTimestamp { get; set; }
        public string OperatorName { get; set; }
        public string ConstructionSiteContact { get; set; }
        public string ConstructionSiteContactPhone { get; set; }
        public string ConstructionSiteContactMobilePhone { get; set; }
        public string CustomerSystemId { get; set; }
        public string CompanyNo { get; set; }
        /// <summary>
        /// Behaviors, price supplement templates and comment templates travel with the note as
        /// arrays.
        /// </summary>
        public AppBehaviourDto[] Behaviors { get; set; }
        public ArticleDto[] PriceSupplementTemplates { get; set; }
        public CommentTemplateDto[] CommentTemplates { get; set; }
        public double TotalDeliveryQuantity { get; set; }

        /// <summary>
        /// The attached PDF record; null unless assigned.
        /// </summary>
        public DeliveryNotePdfDto PdfFile { get; set; }
        public string CustomerNo { get; set; }
        public string ConstructionSiteNo { get; set; }
        /// <summary>
        /// The kind of note, of the same enum type as NoteType on NoteActionDto and
        /// DeliveryNoteDto.
        /// </summary>
        public DeliveryNoteType NoteType { get; set; }

        /// <summary>
        /// A plain int, so it is 0 when unset.
        /// </summary>
        public int DeliveryDirection { get; set; }
    }
}
