// Stand-in for the host platform: one version of the DeviceManager interface.
using System;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceManager
    {
        /// <summary>A buffer of the devices of the open projects that the predicate accepts.</summary>
        IDeviceManagerBuffer CreateDeviceBuffer(Predicate<IDeviceManagerInfo> predicate);
    }
}
