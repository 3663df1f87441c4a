using System;

namespace FenveZa.Devices.Editors.Models
{
    /// <summary>
    /// Finds the owning gateway by checking the node itself first, then walking up through Parent
    /// links.
    /// </summary>
    abstract class NetworkModelHelper
    {
        ///The gateway node represents the gateway in the tree. It provides the most attributes for the gateway.
        public static GatewayNetworkNode GetGatewayNode(NetworkNode node)
        {
            
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
	        }
            if (node is GatewayNetworkNode)
            {
                return (GatewayNetworkNode) node;
            }

            // search the node tree upwards for a GatewayNetworkNode
            node = (NetworkNode)node.Parent;
            while (node != null)
            {
                if (node is GatewayNetworkNode)
                {
                    return (GatewayNetworkNode) node;
                }
                node = (NetworkNode)node.Parent;
            }
            // Returns null when no gateway exists on the path to the root.
            return null;

            
        }

    }
}
