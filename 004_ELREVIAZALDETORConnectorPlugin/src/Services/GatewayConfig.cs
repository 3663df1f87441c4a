/*
 * Immutable gateway identity with value equality on Host and Port, so equal pairs match in sets
 * and dictionary keys. Every Equals overload funnels into the IGatewayConfig overload.
 */
using System;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    /// <summary>
    /// A gateway is compared to another gateway by <b>host</b> and <b>port</b>.
    /// </summary>
    public class GatewayConfig : IGatewayConfig, IEquatable<IGatewayConfig>, IEquatable<GatewayConfig>
    {
	    public string Host { get; }
	    
	    public ushort Port { get; }

        public GatewayConfig(string host, ushort port) 
        {
            Host = host;
            Port = port;
        }

        public bool Equals(GatewayConfig other)
        {
            // The cast routes to the interface overload, so a null GatewayConfig still returns
            // false.
            return Equals((IGatewayConfig)other);
        }

        public bool Equals(IGatewayConfig other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // String == is ordinal and case-sensitive, so "GW1" and "gw1" on the same port are
            // different gateways.
            return Host == other.Host && Port == other.Port;
        }

        public override bool Equals(object other)
        {
            return Equals(other as IGatewayConfig);
        }

        public override int GetHashCode()
        {
            // A null Host contributes 0, so the hash is then just the port's hash.
            return ((Host != null ? Host.GetHashCode() : 0) * 397) ^ Port.GetHashCode();
        }
    }
}
