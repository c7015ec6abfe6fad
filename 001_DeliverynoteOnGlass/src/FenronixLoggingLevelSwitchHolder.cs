/*
 * Shared Serilog level switch; the initializer overrides the constructor's Information, so it
 * starts at Debug.
 */
using Serilog.Core;
using Serilog.Events;

namespace DeliverynoteOnGlass
{
    public static class FenronixLoggingLevelSwitchHolder
    {
        public static LoggingLevelSwitch Switch = new LoggingLevelSwitch(LogEventLevel.Information) { MinimumLevel = LogEventLevel.Debug };
    }
}
