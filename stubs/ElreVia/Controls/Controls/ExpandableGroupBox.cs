// Stand-in for the host platform: a group box that can fold to its header (here always unfolded).
using System.Windows.Forms;

namespace _3S.ElreVia.Controls.Controls
{
    public class ExpandableGroupBox : GroupBox
    {
        public int ExpandedHeight { get; set; }

        /// <summary>Whether the user may collapse the box by its header.</summary>
        public bool Collapsible { get; set; }

        public bool AutoScroll { get; set; }

        public event ScrollEventHandler Scroll;

        public string HeaderTooltip { get; set; }
    }
}
