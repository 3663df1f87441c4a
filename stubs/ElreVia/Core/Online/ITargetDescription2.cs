// Stand-in for the host platform: a device description with more identification.

namespace _3S.ElreVia.Core.Online
{
    public interface ITargetDescription2 : ITargetDescription
    {
    }
}
