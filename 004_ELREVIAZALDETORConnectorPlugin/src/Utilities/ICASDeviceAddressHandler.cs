/*
 * Contract that maps an IP address and port, through a gateway, block-driver type and resolution
 * mode, to a device address.
 */
using System.Net;
using _3S.ElreVia.Core.Online;
using GwClient = _3S.ElreVia.Core.Online.GwClient;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
   public interface ICASDeviceAddressHandler
   {
      IDeviceAddress GetDeviceAddressForIPAddress(IPAddress ip, ushort usPort, IGateway gateway, GwClient.BlockDriverType type, BlockDriverFlags flags);
   }
}
