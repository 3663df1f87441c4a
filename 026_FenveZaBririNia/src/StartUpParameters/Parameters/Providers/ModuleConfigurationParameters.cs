using _3S.ElreVia.DeviceObject;
using FenveZa.BririNia.DataTypes;
using FenveZa.OfflineCyclicData.StartupParameters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.BririNia.StartUpParameters.Parameters.Providers
{
	[_3S.ElreVia.Core.Components.TypeGuidAttribute("{146D7C52-6E57-47F4-A8FB-1AE4395A6A38}")]
	public class ModuleConfigurationParameters : StartupProviderBase, IStartupParameterProvider
	{
		public static string SectionId = "Module Configuration Data";

		public string ParameterSection => SectionId;
		public int FirstId => 10000;
		public int MaxParameters => 1;

		public IDictionary<IStartupParameter, string> GetParameters(IConnector connector)
		{
			var parameters = new Dictionary<IStartupParameter, string>();
			if (!IsSupported(connector))
			{
				return parameters;
			}

			// Only connectors that are also IIoProvider2 yield module entries; otherwise the empty
			// dictionary is returned.
			if (connector is IIoProvider2 ioProvider)
			{
				int order = 0;
				foreach (var module in ioProvider.Children.OfType<IIoProvider2>())
				{
					// Order is 1-based and counts every child, so modules without parameter 10000
					// leave gaps in the numbering.
					order++;
					var par = module.ParameterSet.GetParameter(FirstId) as IParameter18;
					if (par != null)
					{
						try
						{
							var startupParameter = new CanStartupParameter(order, par)
							{
								Title = $"{module.GetMetaObject().Name} Configuration"
							};
							parameters.Add(startupParameter, ParameterSection);
						}
						catch (Exception e)
						{
							MessageHelper.AddPreCompileMessage(e.Message, _3S.ElreVia.Core.Messages.Severity.Warning);
						}
					}
				}

				return parameters;
			}

			return parameters;
		}

		/// <summary>
		/// The settings the module configuration pages show, as the module keeps them in its configuration
		/// data (parameter 10000): a byte a choice, channel by channel. Null when it has no configuration data.
		/// </summary>
		public byte[] GetChannelSettings(IConnector connector) => GetConfigurationData(connector)?.Actual.ToArray();

		/// <summary>
		/// Writes the pages' settings into the module's configuration data, as many as its array holds.
		/// </summary>
		public void SetChannelSettings(IConnector connector, byte[] settings)
		{
			var data = GetConfigurationData(connector);
			data?.SetValue(data.Actual.Select((setting, i) => i < settings.Length ? settings[i] : setting).ToArray());
		}

		private ByteArrayValue GetConfigurationData(IConnector connector) =>
			connector?.HostParameterSet.GetParameter(FirstId) is IParameter18 par ? new CanStartupParameter(1, par).Value as ByteArrayValue : null;
	}
}
