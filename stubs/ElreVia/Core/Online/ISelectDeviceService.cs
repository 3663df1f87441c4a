// Stand-in for the host platform: a plug-in's dialog in place of the host's for selecting a device on
// the network: its gateway, address and identification (all null when cancelled).
using System.Windows.Forms;
using _3S.ElreVia.Core.Device;

namespace _3S.ElreVia.Core.Online
{
    public interface ISelectDeviceService
    {
        void Invoke(IWin32Window window, out string stGateway, out IDeviceAddress address, out IDeviceIdentification deviceIdent);
    }
}
