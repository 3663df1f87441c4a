/*
 * Base for the startup parameter providers: IsSupported accepts a connector whose primary
 * interface, or for IConnector12 any additional interface, equals CT_Startup_Parameters ignoring
 * case.
 */
using _3S.ElreVia.DeviceObject;
using System;
using System.Linq;

namespace FenveZa.BririNia.StartUpParameters.Parameters.Providers
{
	public class StartupProviderBase
	{
		protected const string SupportedInterface = "CT_Startup_Parameters";

		protected bool IsSupported(IConnector connector)
		{
			return ConnectorSupportsInterface(SupportedInterface, connector);
		}

		protected static bool ConnectorSupportsInterface(string interfacename, IConnector connector)
		{
			// A null connector or empty interface name is never supported.
			if (connector == null || string.IsNullOrEmpty(interfacename))
			{
				return false;
			}

			if (string.Equals(connector.Interface, interfacename, StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}

			if (connector is IConnector12 connector12)
			{
				// OfType skips any non-string entries in the additional interfaces.
				var interfaces = connector12.AdditionalInterfaces.OfType<string>();
				foreach (var s in interfaces)
				{
					if (string.Equals(s, interfacename, StringComparison.InvariantCultureIgnoreCase))
					{
						return true;
					}
				}
			}

			return false;
		}
	}
}
