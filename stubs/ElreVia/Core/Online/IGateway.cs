// Stand-in for the host platform: a gateway through which devices are reached.

namespace _3S.ElreVia.Core.Online
{
    public interface IGateway
    {
        System.Guid GatewayGuid { get; }

        string Name { get; set; }

        System.Guid DriverGuid { get; }

        /// <summary>The name of the gateway's driver.</summary>
        string DriverName { get; }

        IGatewayParams DriverParameters { get; set; }

        GatewayFlags Flags { get; set; }

        bool IsConnected { get; }

        void Connect();

        void Disconnect();
    }
}
