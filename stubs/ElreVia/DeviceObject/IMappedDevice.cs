// Stand-in for the host platform: one mapping of a logical device to a physical one.
using System;

namespace _3S.ElreVia.DeviceObject
{
    public interface IMappedDevice
    {
        bool IsMapped { get; }

        /// <summary>The guid of the physical device.</summary>
        Guid GetMappedDevice { get; }
    }
}
