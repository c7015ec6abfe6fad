/*
 * Event data for a delivery note identified by its number, with a last-modification DateTime and
 * several time values, all freely settable.
 */
using System;

namespace DeliverynoteOnGlass.Args
{
    public class NoteChangedEventArgs : EventArgs
    {
        public string DeliveryNoteNo { get; set; }
        public DateTime LastModificationDate { get; set; }
        /// <summary>
        /// These construction-site and pump times are TimeSpan values, so unlike
        /// LastModificationDate they carry no date.
        /// </summary>
        public TimeSpan ConstructionSiteArrivalDateTime { get; set; }
        public TimeSpan ConstructionSiteDischargingDateTimeBegin { get; set; }
        public TimeSpan ConstructionSiteDischargingDateTimeEnd { get; set; }
        public TimeSpan ConstructionSiteDepartureDateTime { get; set; }
        public TimeSpan PumpBegin { get; set; }
        public TimeSpan PumpEnd { get; set; }
    }
}
