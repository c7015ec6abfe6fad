/*
 * Carries one switch for zero-quantity surcharges. CreateDefaultBehavior turns it off, marks the
 * instance as default and returns that same instance rather than a new one.
 */
using DeliverynoteOnGlass.AppBehaviors;
using Serilog;

namespace DeliverynoteOnGlass.AppBehaviors
{
    public class AllowZeroQuantitySurchargesBehavior : IAppBehaviour<AllowZeroQuantitySurchargesBehavior>
    {
        private bool _IsDefaultBehavior;
        public bool AllowZeroQuantitySurcharges { get; set; }

        public bool IsDefaultBehavior()
        {
            return _IsDefaultBehavior;
        }

        public AllowZeroQuantitySurchargesBehavior CreateDefaultBehavior()
        {
            _IsDefaultBehavior = true;
            AllowZeroQuantitySurcharges = false;
            return this;
        }
    }
}
