// Stand-in for the host platform: the repository of the installed visualization styles.
using System;

namespace _3S.ElreVia.VisualStyles
{
    public interface IVisualizationStylesRepository
    {
        /// <summary>Raised when a style was installed or uninstalled.</summary>
        event EventHandler InstallationChanged;
    }
}
