using System.Linq;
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
        public AnalogInputConfigEditorControl(int numberOfChannels, AnalogInputConfigEditor editor, int channelOptions)
        {
            Content = ChannelPanel.Create(this, numberOfChannels, channel => ChannelPanel.Row(
                ChannelPanel.Choice(Enumerable.Range(1, channelOptions).Select(option => $"{editor.InputType} range {option}").ToArray()),
                ChannelPanel.Choice(new[] { FaultAction.UseFaultValue, FaultAction.HoldLastState, FaultAction.LowLimit, FaultAction.HighLimit })),
                $"{editor.InputType}, {editor.InputMode}");
        }
    }
}
