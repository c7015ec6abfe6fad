/*
 * A flat delivery note record holding header, customer, construction site, distributor, vehicle,
 * driver, quantity, concrete property, material, article, site time and signature data.
 * ConcreteDeliveryNoteDto and PumpDeliveryNoteDto derive from it to add product-specific fields.
 * Most numeric, time and enum values are nullable, so absent data stays null rather than zero,
 * whereas DeliveryNoteRootDto holds many of the same names as non-nullable types. Copying between
 * the two therefore needs a default for every null, as NestedNoteDto's constructor does when it
 * turns nullable inputs into zero or Tons.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    using System;
    using System.Collections.Generic;
    using DeliveryNoteWebService.Common.Enums;

    public class DeliveryNoteBaseDto
    {
        public int Id { get; set; }

        public string No { get; set; }

        public string ResidualConcreteDeliveryNoteNo { get; set; }

        public DateTime DeliveryDate { get; set; }

        public DateTime ProductionDateTime { get; set; }

        public string PlantName { get; set; }

        public string PlantNo { get; set; }

        /// <summary>
        /// Null when no delivery type is given, while DeliveryNoteRootDto.DeliveryType cannot be
        /// null.
        /// </summary>
        public DeliveryType? DeliveryType { get; set; }

        public string CustomerNo { get; set; }

        public string CustomerAddressLine1 { get; set; }

        public string CustomerAddressLine2 { get; set; }

        public string CustomerStreet { get; set; }

        public string CustomerPostalCode { get; set; }

        public string CustomerLocation { get; set; }

        public string ConstructionSiteNo { get; set; }

        public string ConstructionSiteAddressLine1 { get; set; }

        public string ConstructionSiteAddressLine2 { get; set; }

        public string ConstructionSiteStreet { get; set; }

        public string ConstructionSitePostalCode { get; set; }

        public string ConstructionSiteLocation { get; set; }

        public string ConstructionSiteContact { get; set; }

        public string ConstructionSiteContactPhone { get; set; }

        public string ConstructionSiteContactMobilePhone { get; set; }

        public string DistributorNo { get; set; }

        public string DistributorAddressLine1 { get; set; }

        public string DistributorAddressLine2 { get; set; }

        public string DistributorStreet { get; set; }

        public string DistributorPostalCode { get; set; }

        public string DistributorLocation { get; set; }

        public string OrderedVehicleTypeNo { get; set; }

        public string OrderedVehicleTypeName { get; set; }

        public string OrderedVehicleTypeShortName { get; set; }

        public string VehicleNo { get; set; }

        public string VehicleLicenseNumber { get; set; }

        public string VehicleTypeNo { get; set; }

        public string VehicleTypeName { get; set; }

        public string DriverNo { get; set; }

        public string DriverName { get; set; }

        public string OperatorName { get; set; }

        /// <summary>
        /// These are three separate quantities, so keep them apart when mapping.
        /// DeliveryNoteRootDto carries only DeliveryQuantity and TotalDeliveryQuantity, and
        /// ConcreteNoteDto adds TotalDeliveredQuantity.
        /// </summary>
        public double? DeliveryQuantity { get; set; }

        public double? TotalDeliveryQuantity { get; set; }

        public double? TotalDeliveredQuantity { get; set; }

        public double? WaterAdjustment { get; set; }

        public QuantityUnit? QuantityUnit { get; set; }

        public string ConcreteSpecificationNo { get; set; }

        public string ConcreteSpecificationName { get; set; }

        public string CompressionStrengthClass { get; set; }

        public string ExposureClass { get; set; }

        public string ConsistenceClass { get; set; }

        public string UpperAggregateSize { get; set; }

        public string ChloridClass { get; set; }

        public double? WcOnDeliveryNote { get; set; }

        public double? ExtendedWorkabilityTimeInHour { get; set; }

        public string StrengthDevelopment { get; set; }

        public string DensityClass { get; set; }

        public string MoistureClass { get; set; }

        /// <summary>
        /// A whole-number amount that is nullable here but a plain int in DeliveryNoteRootDto and
        /// NestedNoteDto, where null becomes 0.
        /// </summary>
        public int? AdditionalWaterOnSite { get; set; }

        public double? ReturnConcreteQuantity { get; set; }

        /// <summary>
        /// The material and article lists are null unless assigned.
        /// </summary>
        public List<DeliveryNoteMaterialDto> CementAndAdditives { get; set; }

        public List<DeliveryNoteMaterialDto> Admixtures { get; set; }

        public List<DeliveryNoteArticleDto> Articles { get; set; }

        public string ProductionOrderDeliveryNoteText { get; set; }

        /// <summary>
        /// The site times are TimeSpan values with no date part, unlike the DateTime fields in this
        /// class. This and the other virtual members can be overridden by derived types, but the
        /// derived types shown here do not override them.
        /// </summary>
        public virtual TimeSpan? ConstructionSiteArrivalDateTime { get; set; }

        public virtual TimeSpan? ConstructionSiteDischargingDateTimeBegin { get; set; }

        public virtual TimeSpan? ConstructionSiteDischargingDateTimeEnd { get; set; }

        public virtual TimeSpan? ConstructionSiteWaitingForDischargingDateTime { get; set; }

        public virtual TimeSpan? ConstructionSiteIdleTime { get; set; }

        /// <summary>
        /// Raw byte arrays, and SignatureDto.ToString treats a null or empty array as no signature.
        /// </summary>
        public virtual byte[] HandwrittenNotice { get; set; }

        public virtual bool IsMarkedAsDone { get; set; }

        public virtual byte[] OperatorSignature { get; set; }

        public virtual byte[] DriverSignature { get; set; }

        public virtual byte[] RecipientSignature { get; set; }

        /// <summary>
        /// The roles attached to this note, as SignatureRole values; null unless assigned.
        /// </summary>
        public virtual List<SignatureRole> UserRolesForThisDeliveryNote { get; set; }

        public string Cementtype { get; set; }

        public string UFICode { get; set; }

        public string AreaOfApplication { get; set; }

        public string Application { get; set; }

        public string ConcreteClass { get; set; }

        public string RecyclingClass { get; set; }

        public string Orderer { get; set; }

        /// <summary>
        /// The unloading point coordinates are nullable, so a missing position is null rather than
        /// the 0.0 that DeliveryNoteRootDto reads when unset.
        /// </summary>
        public virtual double? ConstructionSiteUnloadingpointLatitude { get; set; }

        public virtual double? ConstructionSiteUnloadingpointLongitude { get; set; }

        public string ConstructionSiteUnloadingpointName { get; set; }

        /// <summary>
        /// A nullable ordered site time window; DeliveryNoteRootDto holds the same pair as
        /// non-nullable DateTime values.
        /// </summary>
        public virtual DateTime? DayOrderOrderedFirstSiteTime { get; set; }

        public virtual DateTime? DayOrderOrderedFirstSiteTimeEnd { get; set; }
    }
}
