/*
 * Holds 36 public auto-properties, all typed object, with no constructor, validation or other
 * logic, so each one accepts any value, including null, and nothing here reads or writes them.
 */
namespace DeliverynoteOnGlass.AppBehaviors
{
    /// <summary>
    /// The fields of a delivery note that the invisible-property rules name. Only the names are
    /// used: they are matched, ignoring case, against the member that a detail field shows.
    /// </summary>
    public class Job
    {
        /// <summary>
        /// The properties run in alphabetical order ignoring case, from Admixtures to
        /// WeighingreferenceNo; placing a new one by that order keeps the list easy to scan.
        /// </summary>
        public object Admixtures { get; set; }

        public object Application { get; set; }

        public object AreaOfApplication { get; set; }

        public object Bruttoweight { get; set; }

        public object CementAndAdditives { get; set; }

        public object Cementtype { get; set; }

        public object ChloridClass { get; set; }

        public object CompressionStrengthClass { get; set; }

        public object ConsistenceClass { get; set; }

        public object DayOrderOrderedFirstSiteTime { get; set; }

        public object DeliveryDate { get; set; }

        public object DeliveryType { get; set; }

        public object DensityClass { get; set; }

        public object ExposureClass { get; set; }

        public object ExtendedWorkabilityTimeInHour { get; set; }

        public object MoistureClass { get; set; }

        public object Nettoweight { get; set; }

        /// <summary>
        /// OrderConstructionSiteTime and OrderConstructionSiteTimeEnd are two independent members;
        /// nothing here derives one from the other.
        /// </summary>
        public object OrderConstructionSiteTime { get; set; }

        public object OrderConstructionSiteTimeEnd { get; set; }

        public object PlantName { get; set; }

        public object ProductionDateTime { get; set; }

        public object PumpDeliveredJibLength { get; set; }

        public object SiloName { get; set; }

        public object SiloNo { get; set; }

        public object SiloTransportAction { get; set; }

        public object SiloTypeName { get; set; }

        public object StrengthDevelopment { get; set; }

        public object Taraweight { get; set; }

        /// <summary>
        /// TotalDeliveredQuantity and TotalDeliveryQuantity differ only in "ed" against "y"; they
        /// are separate members, so check which one a change targets.
        /// </summary>
        public object TotalDeliveredQuantity { get; set; }

        public object TotalDeliveryQuantity { get; set; }

        public object UFICode { get; set; }

        public object UpperAggregateSize { get; set; }

        public object VehicleTypeNo { get; set; }

        public object WaterAdjustment { get; set; }

        public object WcOnDeliveryNote { get; set; }

        public object WeighingreferenceNo { get; set; }
    }
}
