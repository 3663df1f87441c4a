/*
 * Builds the analog input configuration editor for a module connector once the base class has
 * matched that connector.
 */
namespace FenveZa.BririNia.Modules.Factories
{
	using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.DeviceEditor;
	using _3S.ElreVia.DeviceObject;
	using FenveZa.BririNia.Modules.Editors.WinForms;

	[TypeGuid("{65217E30-636A-424E-A898-0805621A29C2}")]
    internal class AnalogInputConfigEditorFactory : ModuleConfigurationEditorFactoryBase
    {
        /// <summary>
        /// The inherited GetMatch scores 200 only for a slave connector of module type 42007 whose
        /// allowed pages include "Analog_Input_Config", and -1 otherwise.
        /// </summary>
        public AnalogInputConfigEditorFactory() : base(42007, "Analog_Input_Config", ConnectorRole.Slave)            
        {
        }

		public override IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
			return new AnalogInputConfigEditor(deviceObject, connector);
		}
	}
}
