using DeliverynoteOnGlass.AppBehaviors;
using Serilog;

namespace DeliverynoteOnGlass.AppBehaviors
{
    /// <summary>
    /// Each behavior for the "DeliveryNoteOnGlass" application should have all the necessary logic in itself. 
    /// rather than separate it according to the logic.
    /// </summary>
    public class ImmediateSaveBehavior : IAppBehaviour<ImmediateSaveBehavior>
    {
        private bool _IsDefaultBehavior;

        public bool ImmediateSave { get; set; }

        public bool IsDefaultBehavior()
        {
            return _IsDefaultBehavior;
        }

        /// <summary>
        /// Mutates and returns this instance. The default turns immediate saving off.
        /// </summary>
        public ImmediateSaveBehavior CreateDefaultBehavior()
        {
            _IsDefaultBehavior = true;
            ImmediateSave = false;
            return this;
        }
    }
}
