// Stand-in for the host platform: a device connection that tells the gateway and address it uses.

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineDevice19 : IOnlineDevice12
    {
        /// <summary>The gateway of the connection (Guid.Empty: none).</summary>
        System.Guid GetGatewayInUse();

    }
}
