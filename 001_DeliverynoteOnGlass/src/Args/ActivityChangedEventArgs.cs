/*
 * Event data for an activity change: the template, quantity, activity text and foreign delivery
 * note number, all set together once.
 */
using DeliverynoteOnGlass.Model;
using System;

namespace DeliverynoteOnGlass.Args
{
    public class ActivityChangedEventArgs: EventArgs
    {
        /// <summary>
        /// With this private constructor and the private setters, instances come only from Create
        /// and stay unchanged afterwards.
        /// </summary>
        private ActivityChangedEventArgs() { }

        public ActivityTemplate ActivityTemplate { get; private set; }
        public double Quantity { get; private set; }
        public string Activity { get; private set; }
        public string ForeignDeliveryNoteNumber { get; private set; }

        public static ActivityChangedEventArgs Create(ActivityTemplate activityTemplate, double quantity, string activity, string foreignDeliveryNoteNumber)
            => new ActivityChangedEventArgs()
            {
                ActivityTemplate = activityTemplate,
                Quantity = quantity,
                Activity = activity,
                ForeignDeliveryNoteNumber = foreignDeliveryNoteNumber
            };
    }
}
