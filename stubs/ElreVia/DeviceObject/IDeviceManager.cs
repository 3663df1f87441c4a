// Stand-in for the host platform: one version of the DeviceManager interface.
using System;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceManager
    {
        /// <summary>True while a PLCopen XML import adds its objects.</summary>
        bool IsPLCOpenXMLImport { get; }

        /// <summary>Raised before a device is plugged into a slot.</summary>
        event EventHandler<DeviceCancelEventArgs> DevicePlugging;

        event DeviceEventHandler DevicePlugged;

        /// <summary>Raised before a device is updated to another description.</summary>
        event EventHandler<DeviceCancelEventArgs> DeviceUpdating;

        event EventHandler<DeviceEventArgs> DeviceUpdated;
        /// <summary>A buffer of the devices of the open projects that the predicate accepts.</summary>
        IDeviceManagerBuffer CreateDeviceBuffer(Predicate<IDeviceManagerInfo> predicate);
    }
}
