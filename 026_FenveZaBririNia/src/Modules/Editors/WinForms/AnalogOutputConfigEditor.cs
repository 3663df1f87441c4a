/*
 * Configures an analog output module through a WPF page that is built on demand from
 * NumberOfChannels and this editor; the page's Reload and Save pass the editor to ChannelPanel,
 * which moves values between it and the page's choices.
 */
using FenveZa.BririNia.Controls;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.BririNia.Modules.Editors.WinForms
{
    [TypeGuid("{615C4C77-AD2F-4B49-A72D-1F0FBA273E3A}")]
    public class AnalogOutputConfigEditor : ModuleConfigurationEditorBase
    {
        /// <summary>
        /// Created on the first read of WpfView and reused after that, so NumberOfChannels and
        /// Title are read only at that moment.
        /// </summary>
        private WPF.AnalogOutputConfigEditorControl _view;

        public AnalogOutputConfigEditor()
        {
            // empty constructor so Interop works
        }

        public AnalogOutputConfigEditor(IDeviceObject deviceObject, IConnector connector)
            : base(deviceObject, connector)
        {
            this.Name = "AnalogOutputConfigEditor";
        }

        public override string PageIdentifier => "Analog_Output_Config";

        /// <summary>
        /// The view used in this instance of ModuleConfigurationEditorBase
        /// </summary>
        protected override WpfBaseControl WpfView => this._view ?? (this._view = new WPF.AnalogOutputConfigEditorControl(NumberOfChannels, this) { Title = Title });
    }
}
