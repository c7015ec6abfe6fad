/*
 * A pump-specific extension of DeliveryNoteBaseDto: pump timing, setup and dismantling windows,
 * jib lengths, the concrete day order number and target times for each pump phase. Every added
 * value is nullable, so unknown data stays null.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    using System;

    public class PumpDeliveryNoteDto : DeliveryNoteBaseDto
    {
        /// <summary>
        /// The measured times are TimeSpan values with no date. PumpNoteDto holds PumpWaitPumping,
        /// PumpBegin, PumpEnd and PumpDurationTime as non-nullable, so mapping needs a default for
        /// null.
        /// </summary>
        public TimeSpan? PumpWaitPumping { get; set; }

        public TimeSpan? PumpBegin { get; set; }

        public TimeSpan? PumpEnd { get; set; }

        /// <summary>
        /// Declared here rather than in DeliveryNoteBaseDto, so ConcreteDeliveryNoteDto has no
        /// departure time.
        /// </summary>
        public TimeSpan? ConstructionSiteDepartureDateTime { get; set; }

        public string PumpConcreteDayOrderNo { get; set; }

        public TimeSpan? PumpSetupDateTimeBegin { get; set; }

        public TimeSpan? PumpSetupDateTimeEnd { get; set; }

        public TimeSpan? PumpDurationTime { get; set; }

        public TimeSpan? PumpDismantlinglDateTimeBegin { get; set; }

        public TimeSpan? PumpDismantlinglDateTimeEnd { get; set; }

        public double? PumpDeliveredJibLength { get; set; }

        public double? PumpOrderedJibLength { get; set; }

        /// <summary>
        /// Unlike the measured TimeSpans above, the target times are full nullable DateTime values.
        /// </summary>
        public DateTime? PumpTripStartTargetTime { get; set; }

        public DateTime? PumpTripEndTargetTime { get; set; }

        public DateTime? PumpJourneyThereStartTargetTime { get; set; }

        public DateTime? PumpJourneyThereEndTargetTime { get; set; }

        public DateTime? PumpPreparePumpStartTargetTime { get; set; }

        public DateTime? PumpPreparePumpEndTargetTime { get; set; }

        public DateTime? PumpPumpStartTargetTime { get; set; }

        public DateTime? PumpPumpEndTargetTime { get; set; }

        public DateTime? PumpPrepareForJourneyBackStartTargetTime { get; set; }

        public DateTime? PumpPrepareForJourneyBackEndTargetTime { get; set; }

        public DateTime? PumpJourneyBackStartTargetTime { get; set; }

        public DateTime? PumpJourneyBackEndTargetTime { get; set; }
    }
}
