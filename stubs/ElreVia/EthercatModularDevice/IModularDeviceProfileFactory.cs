// Stand-in for the host platform: builds the profile of a modular EtherCAT device (e.g. a gateway
// to another bus) from the device and what is plugged into it.
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.EthercatModularDevice
{
    public interface IModularDeviceProfileFactory
    {
        /// <summary>Null when the factory does not serve the device.</summary>
        IModularDeviceProfile CreateProfile(IDeviceObject device);
    }
}
