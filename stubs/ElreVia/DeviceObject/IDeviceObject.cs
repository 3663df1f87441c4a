// Stand-in for the host platform: a device in the project tree.
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceObject : IObject
    {
        IDeviceIdentification DeviceIdentification { get; }

        /// <summary>The description of the device from its device description file.</summary>
        IDeviceInfo DeviceInfo { get; }

        ICommunicationSettings CommunicationSettings { get; }
    }
}
