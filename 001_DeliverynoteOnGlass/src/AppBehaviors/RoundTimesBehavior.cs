/*
 * Rounds a TimeSpan to a multiple of RoundToMinutes, upward, downward or to the nearest step, as
 * chosen by RoundType. Execute returns the input unchanged when rounding is off or the step is
 * zero; CreateDefaultBehavior sets exactly that state on this instance.
 */
using DeliverynoteOnGlass.AppBehaviors.Enums;
using Serilog;
using System;

namespace DeliverynoteOnGlass.AppBehaviors
{
    public class RoundTimesBehavior : IAppBehaviour<RoundTimesBehavior>
    {
        private bool _isDefaultBehavior;
        public ushort RoundToMinutes { get; set; }

        public RoundType RoundType { get; set; }

        public TimeSpan Execute(TimeSpan value)
        {
            // The zero check also keeps the tick modulo below from dividing by zero.
            if (RoundType == RoundType.Nothing || RoundToMinutes == 0)
                return value;

            switch (RoundType)
            {
                case RoundType.RoundUp:
                    return RoundUp(value, TimeSpan.FromMinutes(RoundToMinutes));
                case RoundType.RoundDown:
                    return RoundDown(value, TimeSpan.FromMinutes(RoundToMinutes));
                default:
                    return RoundToNearest(value, TimeSpan.FromMinutes(RoundToMinutes));
            }
        }

        public TimeSpan RoundUp(TimeSpan inputValue, TimeSpan roundValue)
        {
            var mod = inputValue.Ticks % roundValue.Ticks;
            // Example with a 15-minute step: 37 minutes gives mod 7 and diff 8, so the result is
            // 45; an exact 30 stays 30.
            var diff = mod != 0 ? roundValue.Ticks - mod : 0;
            return TimeSpan.FromTicks(inputValue.Ticks + diff);
        }

        public TimeSpan RoundDown(TimeSpan inputValue, TimeSpan roundValue)
        {
            // Example with a 15-minute step: 37 minutes drops its 7-minute remainder and gives 30.
            var mod = inputValue.Ticks % roundValue.Ticks;
            return TimeSpan.FromTicks(inputValue.Ticks - mod);
        }

        public TimeSpan RoundToNearest(TimeSpan inputValue, TimeSpan roundValue)
        {
            var mod = inputValue.Ticks % roundValue.Ticks;
            // Only a remainder above half the step rounds up. With a 15-minute step, 38 gives 45
            // and 37 gives 30; with a 10-minute step, 35 gives 30.
            var diff = mod > roundValue.Ticks / 2 ? roundValue.Ticks : 0;
            return TimeSpan.FromTicks(inputValue.Ticks + diff - mod);
        }

        public bool IsDefaultBehavior() => _isDefaultBehavior;

        public RoundTimesBehavior CreateDefaultBehavior()
        {
            RoundToMinutes = 0;
            RoundType = RoundType.Nothing;
            _isDefaultBehavior = true;
            return this;
        }
    }
}
