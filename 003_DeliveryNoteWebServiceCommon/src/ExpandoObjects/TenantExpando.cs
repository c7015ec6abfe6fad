/*
 * Shape of the tenant's JSON settings: a list of delivery note number ranges, each with a last
 * number, a note type and a warning-mail flag.
 */
using System.Collections.Generic;
using DeliveryNoteWebService.Common.Enums;

namespace DeliveryNoteWebService.Common.ExpandoObjects
{
    public class TenantExpando
    {
        /// <summary>
        /// Starts empty, so a new tenant's JSON holds an empty list rather than null; nothing here
        /// keeps LastNumber within Range.
        /// </summary>
        public List<DeliveryNoteRangeItem> DeliveryNoteRanges { get; set; } = new List<DeliveryNoteRangeItem>();
    }

    public class NumberRange
    {
        public int Start { get; set; }

        public int End { get; set; }
    }

    public class DeliveryNoteRangeItem
    {
        public NumberRange Range { get; set; }

        public int LastNumber { get; set; }

        public DeliveryNoteType NoteType { get; set; }

        public bool ThresholdWarningMailSent { get; set; }
    }
}
