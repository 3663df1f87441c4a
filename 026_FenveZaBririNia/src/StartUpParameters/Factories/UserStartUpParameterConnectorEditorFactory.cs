/*
 * Offers the user startup parameter list editor for a connector with the I/O module interface on a
 * device whose identification type is RTMoEHosts (42002).
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using FenveZa.BririNia.StartUpParameters.Editors;
using FenveZa.MachineControlStudio.Common.Identifiers;

namespace FenveZa.BririNia.StartUpParameters.Factories
{
	/// <summary>
	/// Creates a <see cref="UserStartupParameterList"/> editor for a 
	/// <see cref="HostConfigurationManager"/> host config manager <see cref="IDeviceObject"/>.
	/// </summary>
	[TypeGuid("{76C53898-87EF-473C-8C38-507A9C16C6BD}")]
	class UserStartupParameterConnectorEditorFactory : IConnectorEditorFactory
	{
		/// <summary>
		/// Returns 200 for that match and -1 otherwise, including when either argument is null or
		/// the device has no identification.
		/// </summary>
		public int GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
			if (deviceObject != null && connector != null)
			{
				if (connector.Interface == ConnectorIdentifiers.IoModule && deviceObject.DeviceIdentification?.Type == ModuleTypes.RTMoEHosts)
				{
					return 200;
				}
			}
			return -1;
		}

		/// <summary>
		/// Only the connector is passed on; the device object and parameter filter are ignored.
		/// </summary>
		public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
			return new UserStartupParameterList(connector);
		}
	}
}
