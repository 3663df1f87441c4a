// Stand-in for the host platform: the repository of installed device descriptions.
namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceRepository
    {
        /// <summary>Every installed description, each version of a device type on its own.</summary>
        IDeviceDescription[] GetAllDevices();
    }
}
