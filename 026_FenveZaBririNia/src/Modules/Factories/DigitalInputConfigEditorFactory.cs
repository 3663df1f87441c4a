/*
 * Builds the digital input configuration editor for a module connector once the base class has
 * matched that connector.
 */
namespace FenveZa.BririNia.Modules.Factories
{
	using _3S.ElreVia.Core.Components;
	using FenveZa.BririNia.Modules.Editors.WinForms;
	using _3S.ElreVia.DeviceEditor;
	using _3S.ElreVia.DeviceObject;

	[TypeGuid("{0AD98199-8725-452F-BEC2-DC2A32884DB9}")]
    internal class DigitalInputConfigEditorFactory : ModuleConfigurationEditorFactoryBase
    {
        /// <summary>
        /// The inherited GetMatch scores 200 only for a slave connector of module type 42007 whose
        /// allowed pages include "Digital_Input_Config", and -1 otherwise.
        /// </summary>
        public DigitalInputConfigEditorFactory() : base(42007, "Digital_Input_Config", ConnectorRole.Slave)            
        {
        }

		public override IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
				return new DigitalInputConfigEditor(deviceObject, connector);
		}
	}
}
