// Stand-in for the host platform: the list of symbol libraries in the visualization project settings (the stand-in installs none, so it lists none).
using System.Windows.Forms;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{5A4C3C71-09A0-4599-A4A8-854E06A5FA8E}")]
    public class AvailableSymbolLibrariesControl : UserControl, IAvailableSymbolLibrariesControl
    {
        private readonly ListBox _libraries = new ListBox { Dock = DockStyle.Fill, Name = "_libraries" };

        public AvailableSymbolLibrariesControl() => Controls.Add(_libraries);

        public void LoadSymbolLibraryConfiguration() => _libraries.Items.Clear();

        public void StoreSymbolLibraryConfiguration()
        {
        }
    }
}
