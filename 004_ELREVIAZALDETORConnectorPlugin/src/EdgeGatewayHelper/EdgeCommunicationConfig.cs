/*
 * Plain data holders for Edge gateway communication: EdgeCommunicationConfig carries a state flag,
 * a server count and a list of per-server EdgeCommunicationZaldetorConfig entries, each with a
 * URL, a thumbprint and optional proxy address and credentials.
 */
using System;
using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.Connector.Plugin.EdgeGatewayHelper
{
    /// <summary>
    /// This class holds the communication details for Edge gateway
    /// </summary>
    class EdgeCommunicationConfig
    {
        public bool CommunicationState
        {
            get;
            set;
        }
        public int NumberOfServers
        {
            get;
            set;
        }
        public IList<EdgeCommunicationZaldetorConfig> ServerConfigs
        {
            get;
            set;
        }
        /// <summary>
        /// ServerConfigs stays null until a caller assigns it.
        /// </summary>
        public EdgeCommunicationConfig()
        {

        }
    }

    class EdgeCommunicationZaldetorConfig
    {
        public string Url { get; set; }

        public string Thumbprint { get; set; }

        public Uri ProxyUri { get; set; }

        public string ProxyUserName { get; set; }

        public string ProxyPassword { get; set; }
    }

}
