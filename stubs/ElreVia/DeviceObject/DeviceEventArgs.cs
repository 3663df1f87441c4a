// Stand-in for the host platform: a device of a project was plugged or updated.
using System;

namespace _3S.ElreVia.DeviceObject
{
    public class DeviceEventArgs : EventArgs
    {
        public DeviceEventArgs(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        /// <summary>The device's identification (after an update: the new one).</summary>
        public _3S.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification { get; set; }
    }
}
