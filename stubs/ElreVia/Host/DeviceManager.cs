// Stand-in for the host platform: the device manager.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{A9084BF6-9108-459D-89F1-3F0A02968831}")]
    [SystemInterface("_3S.ElreVia.DeviceObject.IDeviceManager")]
    public class DeviceManager : IDeviceManager10
    {
    }
}
