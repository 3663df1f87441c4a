namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	/// <summary>
	/// Settings written to an edge gateway device when connecting it to a server.
	/// </summary>
	public interface IEdgeConfiguration
	{
		string ServerUrl { get; set; }
		/// <summary>
		/// Configures the address by which the client contacts the edge gateway.
		/// </summary>
		/// <remarks>
		/// It is independent of <see cref="ServerUrl"/> as the edge gateway is usually somewhere in a factory IP address space and
		/// not reachable from our (usually remote) ZALDETOR instance!
		/// </remarks>
		string GatewayAddress { get; set; }
		/// <summary>
		/// Unsigned port; IGatewayConfig uses ushort, so values above 65535 do not fit.
		/// </summary>
		uint GatewayPort { get; set; }
		string GatewayName { get; set; }
		string GatewayDescription { get; set; }

		System.Uri ProxyUri { get; set; }
		string ProxyUser { get; set; }
		string ProxyPassword { get; set; }
	}
}
