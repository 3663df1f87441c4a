// Stand-in for the host platform: the device-selection service that gives the device's target description.
using System.Windows.Forms;
using _3S.ElreVia.Core.Device;

namespace _3S.ElreVia.Core.Online
{
    public interface ISelectDeviceService2 : ISelectDeviceService
    {
        void Invoke(IWin32Window window, out string stGateway, out ITargetDescription2 targetDesc, out IDeviceIdentification deviceIdent);
    }
}
