// Stand-in for the host platform: the device manager is about to change a device; a handler may cancel it with a reason.
using System;

namespace _3S.ElreVia.DeviceObject
{
    public class DeviceCancelEventArgs : DeviceEventArgs
    {
        public DeviceCancelEventArgs(int nProjectHandle, Guid objectGuid)
            : base(nProjectHandle, objectGuid)
        {
        }

        /// <summary>The reason a handler cancelled the change (null: not cancelled).</summary>
        public Exception CancelReason { get; private set; }

        /// <summary>The device type an update changes the device to.</summary>
        public _3S.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification { get; set; }

        public void Cancel(Exception reason) => CancelReason = reason ?? throw new ArgumentNullException(nameof(reason));
    }
}
