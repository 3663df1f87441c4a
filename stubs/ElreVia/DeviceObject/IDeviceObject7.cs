// Stand-in for the host platform: a device interface.
using System;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceObject7
    {
        bool IsInUpdate { get; }
    }
}
