// Stand-in for the host platform: a driver through which the host reaches a kind of gateway.
using System;

namespace _3S.ElreVia.Core.Online
{
    public interface IGatewayDriver
    {
        string Name { get; }

        Guid DriverGuid { get; }

        IGatewayParamDescription[] GetParameterDescriptions();

        IGatewayParams CreateParams();

        IDeviceAddress CreateDeviceAddress();

        IDeviceAddress CreateDeviceAddress(string stAddress);

        /// <summary>Seconds between two pings of a gateway of the driver.</summary>
        int MinPingInterval { get; }
    }
}
