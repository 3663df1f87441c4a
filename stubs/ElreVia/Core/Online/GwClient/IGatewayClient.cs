// Stand-in for the host platform: a plug-in that brings gateway drivers and makes their connections.

using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Core.Online.GwClient
{
    public interface IGatewayClient
    {
        IGatewayDriver[] GetGatewayDrivers();

        IGatewayConnection CreateConnection(IGatewayDriver driver, IGatewayParams parameters);
    }
}
