// Stand-in for the host platform: the driver of the host's standard gateway (installed with the host).
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{5E0B7C9A-3D42-4F61-9A8E-2C7B1D6F4A30}")]
    public class StandardGatewayDriver : IGatewayDriver
    {
        public string Name => "Standard gateway";

        public Guid DriverGuid => new Guid("{1A8061B1-CBEF-4374-910E-34758A8B914C}");

        /// <summary>The stand-in's gateway runs on this machine and takes no parameters.</summary>
        public IGatewayParamDescription[] GetParameterDescriptions() => new IGatewayParamDescription[0];

        public IGatewayParams CreateParams() => new GatewayParams();

        public IDeviceAddress CreateDeviceAddress() =>
            throw new NotSupportedException("The stand-in reaches devices only through their device objects.");

        public IDeviceAddress CreateDeviceAddress(string stAddress) => CreateDeviceAddress();

        public int MinPingInterval => 5;
    }
}
