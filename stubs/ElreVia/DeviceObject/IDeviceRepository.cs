// Stand-in for the host platform: the installed device descriptions.
using System.IO;
using _3S.ElreVia.Core.Device;
// Stand-in for the host platform: the repository of installed device descriptions.

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceRepository
    {
        /// <summary>Every installed description, each version of a device type on its own.</summary>
        IDeviceDescription[] GetAllDevices();

        /// <summary>The file that the installed description of the device names under the key; null when there is none.</summary>
        Stream GetFile(IDeviceIdentification identification, string stKey);
        IDeviceDescription GetDevice(_3S.ElreVia.Core.Device.IDeviceIdentification deviceId);

        IRepositorySource[] Sources { get; }

        /// <summary>Raised after a description was installed.</summary>
        event DeviceRepositoryEventHandler DeviceInstalled;

        /// <summary>Raised after a description was removed.</summary>
        event DeviceRepositoryEventHandler DeviceRemoved;
    }
}
