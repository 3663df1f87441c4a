using System.Windows.Controls;
using FenveZa.BririNia.Controls;
using FenveZa.BririNia.Modules.Editors.WinForms;

namespace FenveZa.BririNia.Modules.Editors.WPF
{
    /// <summary>
    /// The digital input module's page: the module's title and its channels.
    /// </summary>
    public class DigitalInputConfigEditorControl : WpfBaseControl
    {
        public DigitalInputConfigEditorControl(int numberOfChannels, ModuleConfigurationEditorBase editor)
        {
            Content = ChannelPanel.Create(this, numberOfChannels, channel => new TextBlock());
        }
    }
}
