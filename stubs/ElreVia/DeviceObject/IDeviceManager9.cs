// Stand-in for the host platform: one version of the DeviceManager interface.

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceManager9 : IDeviceManager7
    {
        /// <summary>Raised before a device's communication address changes.</summary>
        event System.EventHandler<DeviceAddressChangingEventArgs> DeviceAddressChanging;
    }
}
