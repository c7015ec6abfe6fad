using DeliverynoteOnGlass.AppBehaviors;
using Serilog;

namespace DeliverynoteOnGlass.AppBehaviors
{
    /// <summary>
    /// Each behavior for the "DeliveryNoteOnGlass" application should have all the necessary logic in itself. 
    /// rather than separate it according to the logic.
    /// </summary>
    public class CollectiveSignatureBehavior : IAppBehaviour<CollectiveSignatureBehavior>
    {
        private bool _IsDefaultBehavior;

        public bool AllowCollectiveSignatures { get; set; }

        public bool IsDefaultBehavior()
        {
            return _IsDefaultBehavior;
        }

        /// <summary>
        /// Mutates and returns this instance. In the default, collective signatures are off and the
        /// object is marked default.
        /// </summary>
        public CollectiveSignatureBehavior CreateDefaultBehavior()
        {
            _IsDefaultBehavior = true;
            AllowCollectiveSignatures = false;
            return this;
        }
    }
}
