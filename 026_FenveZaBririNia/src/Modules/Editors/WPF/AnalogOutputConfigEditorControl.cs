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
        public AnalogOutputConfigEditorControl(int numberOfChannels, ModuleConfigurationEditorBase editor)
        {
            Content = ChannelPanel.Create(this, numberOfChannels, channel => ChannelPanel.Row(
                ChannelPanel.Choice(new[] { InputType.Current, InputType.Voltage }),
                ChannelPanel.Choice(new[] { FaultAction.UseFaultValue, FaultAction.HoldLastState })));
        }
    }
}
