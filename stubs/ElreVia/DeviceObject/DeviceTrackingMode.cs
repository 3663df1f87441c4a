// Stand-in for the host platform: how the host finds a device again.

namespace _3S.ElreVia.DeviceObject
{
    public enum DeviceTrackingMode
    {
        AddressBased,
        NameBased,
    }
}
