/*
 * A short summary of another delivery note, listed in the NestedNotes of ConcreteNoteDto and
 * PumpNoteDto. Its values are non-nullable, and the full constructor turns nullable inputs into
 * defaults.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    using System;
    using DeliveryNoteWebService.Common.Enums;

    public class NestedNoteDto
    {
        /// <summary>
        /// Leaves every member at its default, so all flags are false and all numbers are zero.
        /// </summary>
        public NestedNoteDto()
        {
            
        }

        /// <summary>
        /// Null inputs become defaults: a null additionalWater gives 0, a null unit gives
        /// QuantityUnit.Tons, a null deliveryQuantity gives 0.0, and both null times give
        /// TimeSpan.Zero. For example, passing null unit and quantity 7.5 yields Tons and 7.5.
        /// </summary>
        public NestedNoteDto(int id, string no, DateTime productionDateTime, string vehicleNo, string driverName, string specification, int? additionalWater, QuantityUnit? unit, double? deliveryQuantity, TimeSpan? constructionSiteDischargingDateTimeBegin, TimeSpan? constructionSiteArrivalDateTime)
        {
            Id = id;
            No = no;
            ProductionDateTime = productionDateTime;
            VehicleNo = vehicleNo;
            DriverName = driverName;
            ConcreteSpecificationName = specification;
            AdditionalWaterOnSite = additionalWater.GetValueOrDefault();
            QuantityUnit = unit.GetValueOrDefault(QuantityUnit.Tons);
            DeliveryQuantity = deliveryQuantity.GetValueOrDefault();
            ConstructionSiteDischargingDateTimeBegin = constructionSiteDischargingDateTimeBegin ?? TimeSpan.Zero;
            ConstructionSiteArrivalDateTime = constructionSiteArrivalDateTime ?? TimeSpan.Zero;
        }
        public TimeSpan ConstructionSiteArrivalDateTime { get; set; }
        public TimeSpan ConstructionSiteDischargingDateTimeBegin { get; set; }
        public double DeliveryQuantity { get; set; }
        public QuantityUnit QuantityUnit { get; set; }
        public int AdditionalWaterOnSite { get; set; }
        public string ConcreteSpecificationName { get; set; }
        public string DriverName { get; set; }
        public string VehicleNo { get; set; }
        public string No { get; set; }
        public DateTime ProductionDateTime { get; set; }
        public int Id { get; set; }
        /// <summary>
        /// Neither constructor sets the three flags or PdfId, so they stay false or 0 until
        /// assigned.
        /// </summary>
        public bool HasCustomerSigned { get; set; }
        public bool HavePriceSupplements { get; set; }
        public bool HaveInfoText { get; set; }
        public long PdfId { get; set; }
    }
}
