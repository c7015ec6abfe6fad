// Stand-in for Serilog.Sinks.Graylog: writes each event as one JSON line to a local file in place of the log server.
using System;
using System.IO;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting.Json;

namespace Serilog.Sinks.Graylog
{
    public class GraylogFileSink : ILogEventSink
    {
        private static readonly object _lock = new object();
        private readonly JsonValueFormatter _valueFormatter = new JsonValueFormatter(null);
        private readonly string _path;

        /// <summary>The file is named after the server's host and lies in GRAYLOG_STUB_DIR, else in the temp folder.</summary>
        public GraylogFileSink(GraylogSinkOptions options)
        {
            // Only the host name is taken from the options; TransportType and UseSsl are ignored,
            // whereas the real sink sends each event to that host over the chosen transport.
            string host = Uri.TryCreate(options.HostnameOrAddress, UriKind.Absolute, out var uri) ? uri.Host : options.HostnameOrAddress;
            string folder = Environment.GetEnvironmentVariable("GRAYLOG_STUB_DIR");
            _path = Path.Combine(string.IsNullOrEmpty(folder) ? Path.GetTempPath() : folder, host + ".log");
        }

        public void Emit(LogEvent logEvent)
        {
            var line = new StringWriter();
            line.Write("{\"timestamp\":\"" + logEvent.Timestamp.ToString("o") + "\",\"level\":\"" + logEvent.Level + "\",\"host\":");
            JsonValueFormatter.WriteQuotedJsonString(Environment.MachineName, line);
            line.Write(",\"message\":");
            JsonValueFormatter.WriteQuotedJsonString(logEvent.RenderMessage(), line);
            if (logEvent.Exception != null)
            {
                line.Write(",\"exception\":");
                JsonValueFormatter.WriteQuotedJsonString(logEvent.Exception.ToString(), line);
            }
            line.Write(",\"properties\":{");
            string separator = "";
            foreach (var property in logEvent.Properties)
            {
                line.Write(separator);
                JsonValueFormatter.WriteQuotedJsonString(property.Key, line);
                line.Write(":");
                _valueFormatter.Format(property.Value, line);
                separator = ",";
            }
            line.WriteLine("}}");

            lock (_lock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                File.AppendAllText(_path, line.ToString());
            }
        }
    }
}
