using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using FenveZa.BririNia.Controls;
using FenveZa.BririNia.Modules.Editors.Util;
using FenveZa.BririNia.Modules.Editors.WinForms;

namespace FenveZa.BririNia.Modules.Editors.WPF
{
    /// <summary>
    /// The temperature input module's page: the module's title, its cold junction compensation
    /// (thermocouple modules only) and for each channel its sensor type.
    /// </summary>
    public class AnalogThermoInputConfigEditorControl : WpfBaseControl
    {
        private readonly ModuleConfigurationEditorBase _editor;
        private readonly List<ComboBox> _choices = new List<ComboBox>();

        public AnalogThermoInputConfigEditorControl(int numberOfChannels, AnalogInputConfigEditor editor, bool requiresColdJunctionCompensation)
        {
            _editor = editor;
            // The title tells the two kinds apart, as the editor does.
            var thermoModuleType = editor.ThermoModRequiresColdJunctionCompo ? ThermoModuleType.ThermoCoupleModule : ThermoModuleType.RTD;
            Content = ChannelPanel.Create(this, numberOfChannels,
                channel => ChannelPanel.Choice(_choices, ThermoModuleSensorTypeHelper.GetThermoSensorTypes(thermoModuleType).Keys.ToArray()),
                requiresColdJunctionCompensation ? "Cold junction compensation" : null);
        }

        public override void Reload() => ChannelPanel.Show(_editor, _choices);

        public override void Save() => ChannelPanel.Save(_editor, _choices);
    }
}
