// Stand-in for the host platform: one version of the DeviceObject interface.
namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceObject2 : IDeviceObject
    {
        /// <summary>How the device's IO is driven.</summary>
        IDriverInfo DriverInfo { get; }
    }
}
