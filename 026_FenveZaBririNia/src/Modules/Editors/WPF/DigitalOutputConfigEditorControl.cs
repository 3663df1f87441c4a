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
        public DigitalOutputConfigEditorControl(int numberOfChannels, ModuleConfigurationEditorBase editor)
        {
            Content = ChannelPanel.Create(this, numberOfChannels,
                channel => ChannelPanel.Choice(new[] { FaultAction.UseFaultValue, FaultAction.HoldLastState }));
        }
    }
}
