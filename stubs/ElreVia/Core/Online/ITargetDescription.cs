// Stand-in for the host platform: the description of a device found by a gateway.

namespace _3S.ElreVia.Core.Online
{
    public interface ITargetDescription
    {
    }
}
