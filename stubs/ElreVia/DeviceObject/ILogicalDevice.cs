// Stand-in for the host platform: a device that can stand for (be mapped to) other devices.
namespace _3S.ElreVia.DeviceObject
{
    public interface ILogicalDevice
    {
        /// <summary>The devices it is mapped to; null when it is no logical device.</summary>
        IMappedDevice[] MappedDevices { get; }
    }
}
