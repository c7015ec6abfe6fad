/*
 * A pump note built on DeliveryNoteRootDto, adding pump times, jib length and NestedNoteDto
 * summaries.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    using System;
    using System.Collections.Generic;

    public class PumpNoteDto : DeliveryNoteRootDto, INoteRootDto
    {
        /// <summary>
        /// Stores the given list reference, so later changes to that list show here.
        /// </summary>
        public PumpNoteDto(List<NestedNoteDto> nestedNotes)
        {
            NestedNotes = nestedNotes;
        }

        public PumpNoteDto()
        {
        }

        public TimeSpan PumpWaitPumping { get; set; }

        public TimeSpan PumpBegin { get; set; }

        public TimeSpan PumpEnd { get; set; }

        public TimeSpan PumpDurationTime { get; set; }

        public double? PumpDeliveredJibLength { get; set; }

        /// <summary>
        /// Hides the inherited non-nullable departure time, so a base-typed reference reads the
        /// other value.
        /// </summary>
        public TimeSpan? ConstructionSiteDepartureDateTime { get; set; }

        public List<NestedNoteDto> NestedNotes { get; set; }
        
        public T Parse<T>() 
        {
            return (T)(Object)this;
        }
    }
}
