/*
 * Holds a limit on the number of delivery notes. CreateDefaultBehavior sets it to 10 on this
 * instance, flags the instance as default and returns it.
 */
using DeliverynoteOnGlass.AppBehaviors;
using Serilog;

namespace DeliverynoteOnGlass.AppBehaviors
{
    public class MaxNumberOfDeliveryNotesBehavior : IAppBehaviour<MaxNumberOfDeliveryNotesBehavior>
    {
        private bool _isDefaultBehavior;
        public int MaxNumberOfDeliveryNotes { get; set; }

        public MaxNumberOfDeliveryNotesBehavior CreateDefaultBehavior()
        {
            MaxNumberOfDeliveryNotes = 10;
            _isDefaultBehavior = true;
            return this;
        }

        public bool IsDefaultBehavior()
        {
            return _isDefaultBehavior;
        }
    }
}
