// Stand-in for the host platform: the byte order of a target; the values below Unknown are the valid ones.
namespace _3S.ElreVia.Core.Online
{
    public enum TargetByteOrder
    {
        Little,
        LittleEndian = Little,
        BigEndian,
        Unknown,
    }
}
