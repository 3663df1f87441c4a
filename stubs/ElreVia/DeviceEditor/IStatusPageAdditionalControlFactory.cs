// Stand-in for the host platform: offers a control the status page of a device's connector shows
// besides its own.
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.DeviceEditor
{
    public interface IStatusPageAdditionalControlFactory
    {
        bool GetMatch(IDeviceObject deviceObject, IConnector connector);

        IStatusPageAdditionalControl GetAddtionalControl(IDeviceObject deviceObject, IConnector connector);
    }
}
