// Stand-in for Serilog.Sinks.Graylog: the options of a Graylog sink.
using Serilog.Sinks.Graylog.Core.Transport;

namespace Serilog.Sinks.Graylog
{
    public class GraylogSinkOptions
    {
        public string HostnameOrAddress { get; set; }
        public TransportType TransportType { get; set; }
        public bool UseSsl { get; set; }
    }
}
