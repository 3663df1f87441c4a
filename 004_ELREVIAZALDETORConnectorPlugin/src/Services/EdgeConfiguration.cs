/*
 * Mutable settings for connecting an edge gateway: the server URL, the gateway's address, port,
 * name and description, and the proxy URI with its user and password, all settable after
 * construction.
 */
using System;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    /// <summary>
    /// This class holds information for configuring the edge gateway.
    /// </summary>
    public class EdgeConfiguration : IEdgeConfiguration
    {
        public string ServerUrl { get; set; }

        public string GatewayAddress { get; set; }

        public uint GatewayPort { get; set; }

        public string GatewayName { get; set; }

        public string GatewayDescription { get; set; }

        public Uri ProxyUri { get; set; }

        public string ProxyUser { get; set; }

        public string ProxyPassword { get; set; }
    }
}
