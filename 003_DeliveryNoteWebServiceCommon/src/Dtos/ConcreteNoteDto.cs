/*
 * A concrete-specific note built on DeliveryNoteRootDto, adding mix properties and a list of
 * NestedNoteDto summaries. Unlike DeliveryNoteBaseDto, these numeric fields are non-nullable, so
 * an unset value reads as 0.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    using System.Collections.Generic;

    public class ConcreteNoteDto : DeliveryNoteRootDto, INoteRootDto
    {
        public double TotalDeliveredQuantity { get; set; }

        public double WaterAdjustment { get; set; }

        public string ConcreteSpecificationNo { get; set; }

        public string CompressionStrengthClass { get; set; }

        public string UpperAggregateSize { get; set; }

        public string ConsistenceClass { get; set; }

        public double ExtendedWorkabilityTimeInHour { get; set; }

        public double WcOnDeliveryNote { get; set; }

        public string StrengthDevelopment { get; set; }

        public string ExposureClass { get; set; }

        public string MoistureClass { get; set; }

        public string DensityClass { get; set; }

        public string Application { get; set; }

        public string AreaOfApplication { get; set; }

        public string UFICode { get; set; }

        public string Cementtype { get; set; }

        /// <summary>
        /// Null unless assigned, because nothing here creates the list.
        /// </summary>
        public List<NestedNoteDto> NestedNotes { get; set; }

        /// <summary>
        /// Casts the instance to T without any conversion. Parse&lt;ConcreteNoteDto&gt;() or
        /// Parse&lt;DeliveryNoteRootDto&gt;() returns this same object, while
        /// Parse&lt;PumpNoteDto&gt;() throws InvalidCastException.
        /// </summary>
        public T Parse<T>()
        {
            return (T)(object)this;
        }
    }
}
