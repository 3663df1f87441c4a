// Stand-in for the host platform: the repository of the installed visualization styles. The stand-in installs no
// style (see StyleUtilities), so the installation never changes.
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualStyles;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{8C3F1E52-7A06-4B9D-A4E8-1D2C5B6F7093}")]
    public class VisualizationStylesRepository : IVisualizationStylesRepository
    {
        public event EventHandler InstallationChanged
        {
            add { }
            remove { }
        }
    }
}
