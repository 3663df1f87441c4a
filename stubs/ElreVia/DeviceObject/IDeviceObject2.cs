// Stand-in for the host platform: one version of the DeviceObject interface.
using System;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceObject2 : IDeviceObject
    {
        /// <summary>How the device's IO is driven.</summary>
        IDriverInfo DriverInfo { get; }

        /// <summary>The type guids of the objects the device's description lets it have as functional children (its PLC logic).</summary>
        Guid[] FunctionalChildrenTypeGuids { get; }
    }
}
