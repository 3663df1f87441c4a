using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using FenveZa.BririNia.Controls;
using FenveZa.BririNia.Modules.Editors.WinForms;

namespace FenveZa.BririNia.Modules.Editors.WPF
{
    /// <summary>
    /// The analog input module's page: the module's title, its input type and mode (from the
    /// editor), and for each channel one of its range options and what it reports on a fault.
    /// </summary>
    public class AnalogInputConfigEditorControl : WpfBaseControl
    {
        private readonly ModuleConfigurationEditorBase _editor;
        private readonly List<ComboBox> _choices = new List<ComboBox>();

        public AnalogInputConfigEditorControl(int numberOfChannels, AnalogInputConfigEditor editor, int channelOptions)
        {
            _editor = editor;
            Content = ChannelPanel.Create(this, numberOfChannels, channel => ChannelPanel.Row(
                ChannelPanel.Choice(_choices, Enumerable.Range(1, channelOptions).Select(option => $"{editor.InputType} range {option}").ToArray()),
                ChannelPanel.Choice(_choices, new[] { FaultAction.UseFaultValue, FaultAction.HoldLastState, FaultAction.LowLimit, FaultAction.HighLimit })),
                $"{editor.InputType}, {editor.InputMode}");
        }

        public override void Reload() => ChannelPanel.Show(_editor, _choices);

        public override void Save() => ChannelPanel.Save(_editor, _choices);
    }
}
