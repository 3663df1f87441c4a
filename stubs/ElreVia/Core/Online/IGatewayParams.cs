// Stand-in for the host platform: the parameters of a gateway connection.
namespace _3S.ElreVia.Core.Online
{
    public interface IGatewayParams
    {
    }
}
