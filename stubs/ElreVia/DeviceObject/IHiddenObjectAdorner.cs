// Stand-in for the host platform: marks objects below a device that the device tree does not show.
using System;

namespace _3S.ElreVia.DeviceObject
{
    public interface IHiddenObjectAdorner
    {
        bool IsHidden(int nProjectHandle, Guid objectGuid);
    }
}
