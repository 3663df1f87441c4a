// Stand-in for the host platform: the byte order of a device.

namespace _3S.ElreVia.Core.Online
{
    public enum TargetByteOrder
    {
        LittleEndian,
        BigEndian,
    }
}
