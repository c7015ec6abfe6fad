/*
 * Extends the nullable DeliveryNoteBaseDto with a customer order number, a concrete pump day order
 * number and start and end target times for each trip phase: approach, loading, journey there,
 * unloading and journey back.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    using System;

    public class ConcreteDeliveryNoteDto : DeliveryNoteBaseDto
    {
        public string CustomerOrderNo { get; set; }
        public string ConcretePumpDayOrderNo { get; set; }
        /// <summary>
        /// Each phase has a Start and End pair, and null means no target time was given, unlike the
        /// non-nullable ConcreteJourneyThereEndTargetTime in DeliveryNoteRootDto.
        /// </summary>
        public DateTime? ConcreteTripStartTargetTime { get; set; }
        public DateTime? ConcreteTripEndTargetTime { get; set; }
        public DateTime? ConcreteApproachStartTargetTime { get; set; }
        public DateTime? ConcreteApproachEndTargetTime { get; set; }
        public DateTime? ConcreteLoadingStartTargetTime { get; set; }
        public DateTime? ConcreteLoadingEndTargetTime { get; set; }
        public DateTime? ConcreteJourneyThereStartTargetTime { get; set; }
        public DateTime? ConcreteJourneyThereEndTargetTime { get; set; }
        public DateTime? ConcreteUnloadingStartTargetTime { get; set; }
        public DateTime? ConcreteUnloadingEndTargetTime { get; set; }
        public DateTime? ConcreteJourneyBackStartTargetTime { get; set; }
        public DateTime? ConcreteJourneyBackEndTargetTime { get; set; }
    }
}
