using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.AppBehaviors;
using Serilog;
using System.Collections.Generic;

namespace DeliverynoteOnGlass.AppBehaviors
{
    /// <summary>
    /// Each behavior for the "DeliveryNoteOnGlass" application should have all the necessary logic in itself. 
    /// rather than separate it according to the logic.
    /// </summary>
    public class CollectiveSignatureBehaviorSelfCollector : IAppBehaviour<CollectiveSignatureBehaviorSelfCollector>
    {
        private bool _IsDefaultBehavior;

        public bool AllowCollectiveSignaturesSelfCollector { get; set; }
        public Dictionary<DeliveryNoteType, bool> AllowedDeliveryNoteTypes { get; set; }

        public bool IsDefaultBehavior()
        {
            return _IsDefaultBehavior;
        }

        /// <summary>
        /// Resets to an empty map, so after the default every type reads inactive through
        /// TypeIsActive.
        /// </summary>
        public CollectiveSignatureBehaviorSelfCollector CreateDefaultBehavior()
        {
            _IsDefaultBehavior = true;
            AllowCollectiveSignaturesSelfCollector = false;
            AllowedDeliveryNoteTypes = new Dictionary<DeliveryNoteType, bool>();
            return this;
        }

        /// <summary>
        /// A type is active only when it is present in the map with true. A missing key gives
        /// false, not an exception, but a null map set through the property would throw here.
        /// </summary>
        internal bool TypeIsActive(DeliveryNoteType noteType)
        {
            return AllowedDeliveryNoteTypes.ContainsKey(noteType) && AllowedDeliveryNoteTypes[noteType];
        }
    }
}
