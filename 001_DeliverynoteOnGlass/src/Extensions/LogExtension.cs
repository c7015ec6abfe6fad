/*
 * Formats an exception with the current user mail, app version and build, and the calling member
 * name, then writes it through MagicLogger at Error or Warning level. If building or writing the
 * message throws, that exception is logged at Fatal level instead.
 */
using Serilog.Events;
using Xamarin.Essentials;
using DeliverynoteOnGlass.Service;
using System.Runtime.CompilerServices;
using System;
using System.Threading.Tasks;

namespace DeliverynoteOnGlass.Extensions
{
    public static class LogExtension
    {
        public static bool SupressAppcenter = false;

        public static async Task LogError(this Exception exception, [CallerMemberName] string action = null)
        {
            try
            {
                var tmp = $"Error occurred at {App.UserMail} (v{VersionTracking.CurrentVersion}-{VersionTracking.CurrentBuild}) on action {action} with message {exception}";
                await MagicLogger.Instance.LogAsync(LogEventLevel.Error, tmp);
            }
            catch (Exception ex)
            {
                await MagicLogger.Instance.LogAsync(LogEventLevel.Fatal, ex.ToString());
            }
        }

        /// <summary>
        /// The LogAsync task is started but not awaited, so the caller continues without waiting
        /// for the write.
        /// </summary>
        public static void LogWarn(this Exception exception, [CallerMemberName] string action = null)

        {
            try
            {
                var tmp = $"Error occurred at {App.UserMail} (v{VersionTracking.CurrentVersion}-{VersionTracking.CurrentBuild}) on action {action} with message {exception}";
                MagicLogger.Instance.LogAsync(LogEventLevel.Warning, tmp);
            }
            catch (Exception ex)
            {
                MagicLogger.Instance.LogAsync(LogEventLevel.Fatal, ex.ToString());
            }
        }
    }
}
