// Stand-in for Serilog.Sinks.Graylog: WriteTo.Graylog(...), here to a local file (no traffic leaves the machine).
using Serilog.Configuration;
using Serilog.Sinks.Graylog;

namespace Serilog
{
    public static class LoggerConfigurationGrayLogExtensions
    {
        public static LoggerConfiguration Graylog(this LoggerSinkConfiguration loggerSinkConfiguration, GraylogSinkOptions options)
        {
            return loggerSinkConfiguration.Sink(new GraylogFileSink(options));
        }
    }
}
