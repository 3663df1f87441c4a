/*
 * Configures a digital input module through a WPF page built on demand from NumberOfChannels; each
 * channel row is an empty text block, and the page declares no Reload or Save of its own.
 */
using FenveZa.BririNia.Controls;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.BririNia.Modules.Editors.WinForms
{
    [TypeGuid("{4FAFF167-321A-406A-AD83-1F3636B27F8B}")]
    public class DigitalInputConfigEditor : ModuleConfigurationEditorBase
    {
        /// <summary>
        /// Created on the first read of WpfView and reused after that, so NumberOfChannels and
        /// Title are read only at that moment.
        /// </summary>
        private WPF.DigitalInputConfigEditorControl _view;

        public DigitalInputConfigEditor()
        {
            // empty constructor so Interop works
        }

        public DigitalInputConfigEditor(IDeviceObject deviceObject, IConnector connector)
            : base(deviceObject, connector)
        {
            this.Name = "DigitalInputConfigEditor";
        }

        public override string PageIdentifier => "Digital_Input_Config";

        /// <summary>
        /// The view used in this instance of ModuleConfigurationEditorBase
        /// </summary>
        protected override WpfBaseControl WpfView => this._view ?? (this._view = new WPF.DigitalInputConfigEditorControl(NumberOfChannels, this) { Title = Title });
    }
}
