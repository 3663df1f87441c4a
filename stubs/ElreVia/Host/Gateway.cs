// Stand-in for the host platform: a gateway the user configured: its name, driver and parameters.
// It connects as the user asks; it finds no devices (no gateway runs behind it).
using System;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Host
{
    public class Gateway : IGateway2
    {
        public Gateway(string name, Guid gatewayGuid, Guid driverGuid, IGatewayParams driverParameters)
        {
            Name = name;
            GatewayGuid = gatewayGuid;
            DriverGuid = driverGuid;
            DriverParameters = driverParameters;
        }

        public Guid GatewayGuid { get; }

        public string Name { get; set; }

        public Guid DriverGuid { get; }

        public string DriverName => _3S.ElreVia.Core.SystemInstances.OnlineMgr.GetGatewayDriver(DriverGuid)?.Name;

        public IGatewayParams DriverParameters { get; set; }

        public GatewayFlags Flags { get; set; }

        public bool IsConnected { get; private set; }

        public void Connect() => IsConnected = true;

        public void Disconnect() => IsConnected = false;

        public IAsyncResult BeginResolveBlockDriverAddress(_3S.ElreVia.Core.Online.GwClient.BlockDriverType blockDriver, byte byBlockDriverFlags, byte byAddressBitLength, byte[] byAddress,
            EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state) =>
            throw new NotSupportedException("No gateway runs behind the stand-in's gateway " + Name + ".");

        public void EndResolveBlockDriverAddress(IAsyncResult asyncResult) =>
            throw new NotSupportedException("No gateway runs behind the stand-in's gateway " + Name + ".");
    }
}
