// Stand-in for the host platform: the colours the host's own controls draw with.
using System.Drawing;

namespace _3S.ElreVia.Controls
{
    public static class ColorHelper
    {
        /// <summary>The light fill of a selected item.</summary>
        public static Color GetVSNetSelectionColor() => Color.FromArgb(182, 189, 210);
    }
}
