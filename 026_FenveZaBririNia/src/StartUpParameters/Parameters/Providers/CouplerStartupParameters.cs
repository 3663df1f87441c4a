using _3S.ElreVia.DeviceObject;
using FenveZa.OfflineCyclicData.StartupParameters;
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Messages;

namespace FenveZa.BririNia.StartUpParameters.Parameters.Providers
{
	[_3S.ElreVia.Core.Components.TypeGuidAttribute("{C31A695A-3888-4235-B732-EDCE90964A9F}")]
	public class CouplerStartupParameters : StartupProviderBase, IStartupParameterProvider
	{
		public static string SectionId = "Coupler Startup Parameters";
		private const int ExpectedParIndex = 8225;
		private const long ModuleIdentParameter = 1000;


		public string ParameterSection => SectionId;
		public int FirstId => 10000;
		public int MaxParameters => 100;

		public IDictionary<IStartupParameter, string> GetParameters(IConnector connector)
		{
			var parameters = new Dictionary<IStartupParameter, string>();
			if (!IsSupported(connector))
			{
				return parameters;
			}

			// A supported connector is assumed to be an IIoProvider2; any other type throws
			// InvalidCastException here.
			var host = (IIoProvider2)connector;
			// A host with no modules yields no parameters.
			if (host?.Children == null || host.Children.Length < 1)
			{
				return parameters;
			}

			int order = 1;
			for (int parameterId = FirstId; parameterId < FirstId + MaxParameters; parameterId++)
			{
				// Ids 10001 to 10099 describe module slots; 10000 itself falls through to the host
				// parameter set.
				if (IsExpectedModuleIdentityParameter(parameterId))
				{
                    //This parameter contains the EPGInstance of each module on the coupler.
                    //Parameters 10001-10100 map to modules 1-100.
                    //Parameter 10001 is the EPG instance of the first module plugged into module 1 on the COUPLER 
					int index = parameterId - FirstId - 1;
					// Id 10001 gives index 0 and subindex 1, so subindexes are 1-based under
					// object index 8225.
					int subindex = index + 1;

					//If we don't have a module in the expected position (i.e. if index == Children.count and the later CanStartupParameters contain data), dont display an expected EPG type.
					//This prevents display of blank expected modules then real modules, when it is perfectly valid for a Coupler to have empty modules not at its end.
					if (host.Children.Length > index)
					{
						var instance = host.Children.ElementAt(index)?.ParameterSet?.GetParameter(ModuleIdentParameter) as IParameter18;
						if (instance != null)
						{
							var startupParameter = new CanStartupParameter(order, ExpectedParIndex, (System.UInt16)subindex, instance)
							{
								Title = $"Module {subindex} (Expected type)"
							};
							parameters.Add(startupParameter, ParameterSection);
						}
					}
					else if (host.Children.Length == index)
					{
						var hostAdapter = connector.Adapters[0] as IVarAdapter2;
						if (hostAdapter != null && hostAdapter.MaxDevices != index) //MaxDevices usuable to detect that we have empty slots.
						{
							parameters.Add(new CanStartupParameter(order, $"Module {subindex} (First Empty)", ExpectedParIndex, (System.UInt16)subindex, "std:WORD", "0x00"), ParameterSection);
						}
					}
				}
				else
				{
					if (connector.HostParameterSet?.GetParameter(parameterId) is IParameter18 par)
					{
						parameters.Add(new CanStartupParameter(order, par), ParameterSection);
					}
				}

				// Order advances for every id, whether or not an entry was added.
				order++;
			}
			return parameters;
		}

		private bool IsExpectedModuleIdentityParameter(int id)
		{
			// The upper bound 10100 is never reached by the loop, which stops at 10099.
			return id > FirstId && id <= (FirstId + MaxParameters);
		}
	}
}
