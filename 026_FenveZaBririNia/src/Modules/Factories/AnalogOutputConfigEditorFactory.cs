/*
 * Builds the analog output configuration editor for a module connector that the base class has
 * matched.
 */
namespace FenveZa.BririNia.Modules.Factories
{
	using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.DeviceEditor;
	using _3S.ElreVia.DeviceObject;
	using FenveZa.BririNia.Modules.Editors.WinForms;

	[TypeGuid("{F1A74F3E-DDA4-4B5A-AD15-B24FEB9A8F4A}")]
	internal class AnalogOutputConfigEditorFactory : ModuleConfigurationEditorFactoryBase
	{
		/// <summary>
		/// The inherited GetMatch returns 200 only when a slave connector of module type 42007
		/// lists "Analog_Output_Config" among its allowed pages, else -1.
		/// </summary>
		public AnalogOutputConfigEditorFactory() : base(42007, "Analog_Output_Config", ConnectorRole.Slave)
		{
		}

		public override IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
			return new AnalogOutputConfigEditor(deviceObject, connector);
		}
	}
}
