// Stand-in for the host platform: a category of the device catalogue ("Add Device", "Update Device"),
// a node under its parent category (Guid.Empty: a top node), holding the devices of its number.
using System;
using System.Drawing;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceCategory
    {
        string Name { get; }

        int Category { get; }

        string Description { get; }

        Icon LargeIcon { get; }

        Icon SmallIcon { get; }

        Guid ParentDeviceCategory { get; }
    }
}
