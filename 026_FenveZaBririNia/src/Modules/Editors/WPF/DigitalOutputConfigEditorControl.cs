using System.Collections.Generic;
using System.Windows.Controls;
using FenveZa.BririNia.Controls;
using FenveZa.BririNia.Modules.Editors.WinForms;

namespace FenveZa.BririNia.Modules.Editors.WPF
{
    /// <summary>
    /// The digital output module's page: the module's title and, for each channel, what the output
    /// does when a fault occurs.
    /// </summary>
    public class DigitalOutputConfigEditorControl : WpfBaseControl
    {
        private readonly ModuleConfigurationEditorBase _editor;
        private readonly List<ComboBox> _choices = new List<ComboBox>();

        public DigitalOutputConfigEditorControl(int numberOfChannels, ModuleConfigurationEditorBase editor)
        {
            _editor = editor;
            Content = ChannelPanel.Create(this, numberOfChannels,
                channel => ChannelPanel.Choice(_choices, new[] { FaultAction.UseFaultValue, FaultAction.HoldLastState }));
        }

        public override void Reload() => ChannelPanel.Show(_editor, _choices);

        public override void Save() => ChannelPanel.Save(_editor, _choices);
    }
}
