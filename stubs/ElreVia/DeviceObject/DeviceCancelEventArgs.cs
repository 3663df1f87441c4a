// Stand-in for the host platform: a device of a project is about to be plugged or updated.
using System;
using System.ComponentModel;

namespace _3S.ElreVia.DeviceObject
{
    public class DeviceCancelEventArgs : CancelEventArgs
    {
        public DeviceCancelEventArgs(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }
    }
}
