/*
 * Builds the digital output configuration editor for a module connector that the base class has
 * matched.
 */
namespace FenveZa.BririNia.Modules.Factories
{
	using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.DeviceEditor;
	using _3S.ElreVia.DeviceObject;
	using FenveZa.BririNia.Modules.Editors.WinForms;

	[TypeGuid("{E685BAE0-4DCD-430B-BA2F-45B40AB0EF3D}")]
	internal class DigitalOutputConfigEditorFactory : ModuleConfigurationEditorFactoryBase
    {
		/// <summary>
		/// The inherited GetMatch returns 200 only when a slave connector of module type 42007
		/// lists "Digital_Output_Config" among its allowed pages, else -1.
		/// </summary>
		public DigitalOutputConfigEditorFactory() : base(42007, "Digital_Output_Config", ConnectorRole.Slave)
        {
		}

		public override IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
			return new DigitalOutputConfigEditor(deviceObject, connector);
		}
	}
}
