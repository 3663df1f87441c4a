// Stand-in for the host platform: the device whose address is about to change, and the new address.
using System;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.DeviceObject
{
    public class DeviceAddressChangingEventArgs : EventArgs
    {
        public DeviceAddressChangingEventArgs(int nProjectHandle, Guid objectGuid, IDeviceAddress deviceAddress)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            DeviceAddress = deviceAddress;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public IDeviceAddress DeviceAddress { get; }
    }
}
