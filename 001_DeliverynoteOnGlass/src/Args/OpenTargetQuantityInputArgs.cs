/*
 * Event data naming which DeliveryNoteType asked for target quantity input.
 */
using DeliveryNoteWebService.Common.Enums;
using System;

namespace DeliverynoteOnGlass.Args
{
    public class OpenTargetQuantityInputArgs: EventArgs
    {
        /// <summary>
        /// With a private constructor and a private setter, instances come only from Create and the
        /// type is fixed from then on.
        /// </summary>
        private OpenTargetQuantityInputArgs() { }

        public DeliveryNoteType RequestingNoteType { get; private set; }

        public static OpenTargetQuantityInputArgs Create(DeliveryNoteType requestingType)
            => new OpenTargetQuantityInputArgs() { RequestingNoteType = requestingType };
    }
}
