// Stand-in for the host platform: a device connection that tells the address it uses.
using System;
namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice4 : IOnlineDevice3
    {
        /// <summary>The gateway of the connection (Guid.Empty: none).</summary>
        Guid GetGatewayInUse();
        /// <summary>The address the connection uses.</summary>
        IDeviceAddress GetDeviceAddressInUse();
    }
}
