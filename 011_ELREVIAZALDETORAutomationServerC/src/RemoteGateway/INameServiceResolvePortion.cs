using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    /// <summary>
    /// Register Present Server protocol: The edge gateway requests to resolve a portion
    /// of the nodes
    /// </summary>
    public interface INameServiceResolvePortion
    {
        /// <summary>
        /// Response node information
        /// </summary>
        IList<ServerGatewayNodeInfo> NodeInfo { get; set; }
    }
}
