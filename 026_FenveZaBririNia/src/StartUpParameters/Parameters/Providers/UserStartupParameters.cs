/*
 * Lists user startup parameters from a supported connector's host parameter set, scanning ids
 * 20000 to 20099 and wrapping each found parameter as a CT startup CAN object under the User
 * Startup Parameters section.
 */
using _3S.ElreVia.DeviceObject;
using FenveZa.OfflineCyclicData.StartupParameters;
using System;
using System.Collections.Generic;

namespace FenveZa.BririNia.StartUpParameters.Parameters.Providers
{
	[_3S.ElreVia.Core.Components.TypeGuidAttribute("{68511619-2C6C-4A27-AE5A-95193CE9EF37}")]
	public class UserStartupParameters : StartupProviderBase, IStartupParameterProvider
	{
		public static string SectionId = "User Startup Parameters";

		public string ParameterSection => SectionId;
		public int FirstId => 20000;
		public int MaxParameters => 100;

		public IDictionary<IStartupParameter, string> GetParameters(IConnector connector)
		{
			var parameters = new Dictionary<IStartupParameter, string>();
			if (!IsSupported(connector))
			{
				return parameters;
			}

			// Order advances only for parameters that were built, so orders stay consecutive:
			// found ids 20000 and 20005 get orders 1 and 2.
			int order = 1;
			for (int i = FirstId; i < FirstId + MaxParameters; i++)
			{
				if (connector.HostParameterSet.GetParameter(i) is IParameter18 par)
				{
					try
					{
						parameters.Add(new CanStartupParameter(order, par), ParameterSection);
						order++;
					}
					catch (Exception e)
					{
						// A parameter the constructor rejects becomes a pre-compile warning
						// instead of ending the scan.
						MessageHelper.AddPreCompileMessage(e.Message, _3S.ElreVia.Core.Messages.Severity.Warning);
					}
				}
			}

			return parameters;
		}
	}
}
