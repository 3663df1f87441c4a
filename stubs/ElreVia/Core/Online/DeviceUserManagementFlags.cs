// Stand-in for the host platform: what a device's user management allows.
using System;

namespace _3S.ElreVia.Core.Online
{
    [Flags]
    public enum DeviceUserManagementFlags
    {
        None = 0,
    }
}
