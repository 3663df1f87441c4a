// Stand-in for the host platform: a plug-in that chooses the gateways offered for a target.
namespace _3S.ElreVia.Core.Online
{
    public interface ICustomGatewaySelector
    {
        /// <summary>The gateways to offer for the target's id and type (null: the host's choice).</summary>
        IGateway[] GetCustomGateways(IGateway[] gateways, long lTargetId, long lTargetType);
    }
}
