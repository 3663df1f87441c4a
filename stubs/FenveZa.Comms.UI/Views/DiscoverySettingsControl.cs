// Stand-in for the maker's comms UI library: the control that edits discovery settings. It shows the
// range searched in two boxes and gives the settings as they are entered.
using System.Windows.Controls;
using FenveZa.Comms.Discovery;

namespace FenveZa.Comms.UI.Views
{
    public class DiscoverySettingsControl : UserControl
    {
        private readonly TextBox _start = new TextBox();
        private readonly TextBox _end = new TextBox();

        public void InitializeComponent()
        {
            var panel = new StackPanel();
            panel.Children.Add(new Label { Content = "First address" });
            panel.Children.Add(_start);
            panel.Children.Add(new Label { Content = "Last address" });
            panel.Children.Add(_end);
            Content = panel;
        }

        public DiscoverySettings Settings
        {
            get => DiscoverySettings.LoadFromXml(new DiscoverySettings { StartAddress = _start.Text, EndAddress = _end.Text }.SaveToXml());
            set
            {
                _start.Text = value.StartAddress;
                _end.Text = value.EndAddress;
            }
        }
    }
}
