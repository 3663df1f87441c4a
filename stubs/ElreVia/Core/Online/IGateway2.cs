// Stand-in for the host platform: a gateway that resolves block-driver addresses.

namespace _3S.ElreVia.Core.Online
{
    public interface IGateway2 : IGateway
    {
    }
}
