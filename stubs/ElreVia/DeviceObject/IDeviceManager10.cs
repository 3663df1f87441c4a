// Stand-in for the host platform: one version of the DeviceManager interface.
namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceManager10 : IDeviceManager9
    {
        /// <summary>Raised after a device was updated to another version or description.</summary>
        event System.EventHandler<DeviceEventArgs> DeviceUpdated;
    }
}
