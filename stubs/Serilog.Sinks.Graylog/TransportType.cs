// Stand-in for Serilog.Sinks.Graylog: the transports a Graylog sink can use.
namespace Serilog.Sinks.Graylog.Core.Transport
{
    public enum TransportType
    {
        Udp,
        Http,
        Tcp
    }
}
