// Stand-in for the host platform: an installed device description, in the version that names its logical and dependent devices.

using _3S.ElreVia.Core.Device;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceDescription8 : IDeviceDescription
    {
        /// <summary>The logical devices that match the description's device.</summary>
        IDeviceIdentification[] MatchingLogicalDevices { get; }
        /// <summary>The devices that go with the description's device.</summary>
        IDeviceIdentification[] DependentDevices { get; }
    }
}
