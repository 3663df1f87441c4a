/*
 * Gateway host and port, comparable for equality with other configurations.
 */
using System;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	public interface IGatewayConfig : IEquatable<IGatewayConfig>
	{
		string Host { get; }
		ushort Port { get; }
	}
}
