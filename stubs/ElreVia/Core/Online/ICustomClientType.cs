// Stand-in for the host platform: a gateway driver that names its own client type in the device session.

namespace _3S.ElreVia.Core.Online
{
    public interface ICustomClientType
    {
        uint CustomClientType { get; }
    }
}
