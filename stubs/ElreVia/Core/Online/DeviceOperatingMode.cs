// Stand-in for the host platform: the operating mode of a device.

namespace _3S.ElreVia.Core.Online
{
    public enum DeviceOperatingMode
    {
        Normal,
        Debug,
        Locked,
    }
}
