// Stand-in for the host platform: a gateway driver that sets its ping interval and connection timeout.

namespace _3S.ElreVia.Core.Online
{
    public interface IGatewayDriver2 : IGatewayDriver
    {
        int MinPingInterval { get; }

        /// <summary>-1 for the host's default.</summary>
        int ConnectionTimeoutSeconds { get; }
    }
}
