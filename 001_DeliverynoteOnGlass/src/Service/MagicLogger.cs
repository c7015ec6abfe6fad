/*
 * Sends app log events to one of three Graylog HTTP endpoints, or to System.Diagnostics trace
 * output when initialised for traces only. The endpoint is chosen per event by whichever backend
 * flag (productive, dev or UAT) is set at that moment. One lazily created instance holds the
 * Serilog pipeline. Init must run before LogInfo or LogWarn, because they read the version and
 * build from the stored device info. Every public logging method returns early on an unknown
 * platform, and catches exceptions and writes them to trace error output instead of throwing.
 */
using Serilog;
using Serilog.Filters;
using Serilog.Sinks.Async;
using Serilog.Sinks.Graylog;
using Serilog.Sinks.Graylog.Core.Transport;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DeliverynoteOnGlass.Service
{
    public class MagicLogger
    {
        private static MagicLogger _Instance;
        private IDeviceInfo _DeviceInfo;
        private bool _OnlyTraces = false;

        private Serilog.Core.Logger _Logger;

        public static MagicLogger Instance
        {
            get
            {
                // Created on first access and reused by every later caller.
                return _Instance ?? (_Instance = new MagicLogger());
            }
        }

        private MagicLogger()
        {
            // The minimum level comes from the shared level switch, so changing that switch at
            // runtime affects this logger. Each Async wrapper runs its sink on a background
            // worker, so Write does not wait for the HTTP send.
            _Logger = new LoggerConfiguration()
                .Enrich.With(new[]
                {
                    new GrayLogEnricher()
                })
                .MinimumLevel.ControlledBy(FenronixLoggingLevelSwitchHolder.Switch)
                .WriteTo.Async(a =>
                {
                    // The filter runs for each event, so an event reaches this sink only if the
                    // productive flag is true when it is written. Switching backends redirects
                    // later events without rebuilding the logger.
                    a.Logger(lc => lc
                        .Filter.ByIncludingOnly(_ => BackendProvider.Instance.IsProductive)
                        .WriteTo.Graylog(new GraylogSinkOptions
                        {
                            HostnameOrAddress = "https://input.log.prod.logserver.example/",
                            TransportType = Serilog.Sinks.Graylog.Core.Transport.TransportType.Http,
                            UseSsl = true
                        })
                        );
                })
                .WriteTo.Async(a =>
                {
                    // Same setup as the productive sink, but only events written while the dev
                    // flag is true get through.
                    a.Logger(lc => lc
                        .Filter.ByIncludingOnly(_ => BackendProvider.Instance.IsDev)
                        .WriteTo.Graylog(new GraylogSinkOptions
                        {
                            HostnameOrAddress = "https://input.log.dev.logserver.example/",
                            TransportType = Serilog.Sinks.Graylog.Core.Transport.TransportType.Http,
                            UseSsl = true
                        })
                        );
                })
                .WriteTo.Async(a =>
                {
                    // Same setup again, gated on the UAT flag.
                    a.Logger(lc => lc
                        .Filter.ByIncludingOnly(_ => BackendProvider.Instance.IsUat)
                        .WriteTo.Graylog(new GraylogSinkOptions
                        {
                            HostnameOrAddress = "https://input.log.uat.logserver.example/",
                            TransportType = Serilog.Sinks.Graylog.Core.Transport.TransportType.Http,
                            UseSsl = true
                        })
                        );
                })
                .CreateLogger();

            // Serilog's internal errors, such as a failed Graylog send, never reach callers, so
            // they are printed to the console here.
            Serilog.Debugging.SelfLog.Enable(s => Console.WriteLine(s));
        }

        /// <summary>
        /// When onlyTraces is true, every later event goes to Trace output instead of the Graylog
        /// sinks.
        /// </summary>
        public void Init(IDeviceInfo deviceInfo, bool onlyTraces = false)
        {
            _DeviceInfo = deviceInfo;
            _OnlyTraces = onlyTraces;
        }

        public async Task LogAsync(Serilog.Events.LogEventLevel level, string messageTemplate)
        {
            // Xamarin.Essentials reports an Unknown platform when not running on a device, so the
            // event is dropped.
            if (DeviceInfo.Platform == DevicePlatform.Unknown)
            {
                //running unit tests
                return;
            }
            try
            {
                if (_OnlyTraces)
                {
                    // With the Warning level, this produces text such as "Warning Action SaveNote
                    // from User ...".
                    System.Diagnostics.Trace.TraceInformation($"{level} {messageTemplate}");
                }
                else
                {
                    // The text is passed as a Serilog message template, so any braces inside it
                    // are parsed as property placeholders.
                    _Logger.Write(level, messageTemplate);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
            }
        }

        /// <summary>
        /// CallerMemberName fills action with the calling method's name. For example, a call from
        /// SaveNote with "x" and no user set logs "Action SaveNote from User  (v1.2-34) Additional
        /// Info: x".
        /// </summary>
        public async Task LogInfo(string additionalInformation = null, [CallerMemberName] string action = null)
        {
            if (DeviceInfo.Platform == DevicePlatform.Unknown)
            {
                //running unit tests
                return;
            }
            try
            {
                // A null user mail is logged as empty text.
                var user = App.UserMail ?? string.Empty;
                var logMessage = $"Action {action} from User {user} (v{_DeviceInfo.VersionCurrentVersion}-{_DeviceInfo.VersionCurrentBuild})" +
                       $" Additional Info: {additionalInformation}";
                await LogAsync(Serilog.Events.LogEventLevel.Information, logMessage);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
            }
        }

        public async Task LogWarn(string additionalInformation = null, [CallerMemberName] string action = null)
        {
            if (DeviceInfo.Platform == DevicePlatform.Unknown)
            {
                //running unit tests
                return;
            }
            try
            {
                // Same format as LogInfo, at Warning level. A null App.UserMail interpolates as
                // empty text.
                var logMessage = $"Action {action} from User {App.UserMail} (v{_DeviceInfo.VersionCurrentVersion}-{_DeviceInfo.VersionCurrentBuild})" +
                    $" Additional Info: {additionalInformation}";
                await LogAsync(Serilog.Events.LogEventLevel.Warning, logMessage);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
            }
        }
    }
}
