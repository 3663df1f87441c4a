using System.Collections.Generic;
using System.Windows.Controls;
using FenveZa.BririNia.Controls;
using FenveZa.BririNia.Modules.Editors.WinForms;

namespace FenveZa.BririNia.Modules.Editors.WPF
{
    /// <summary>
    /// The analog output module's page: the module's title and, for each channel, its output type
    /// and what it does when a fault occurs.
    /// </summary>
    public class AnalogOutputConfigEditorControl : WpfBaseControl
    {
        private readonly ModuleConfigurationEditorBase _editor;
        private readonly List<ComboBox> _choices = new List<ComboBox>();

        public AnalogOutputConfigEditorControl(int numberOfChannels, ModuleConfigurationEditorBase editor)
        {
            _editor = editor;
            Content = ChannelPanel.Create(this, numberOfChannels, channel => ChannelPanel.Row(
                ChannelPanel.Choice(_choices, new[] { InputType.Current, InputType.Voltage }),
                ChannelPanel.Choice(_choices, new[] { FaultAction.UseFaultValue, FaultAction.HoldLastState })));
        }

        public override void Reload() => ChannelPanel.Show(_editor, _choices);

        public override void Save() => ChannelPanel.Save(_editor, _choices);
    }
}
