// Stand-in for the host platform: a view that the frame shows (an editor or a tool window).
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.Core.Views
{
    public interface IView
    {
        Control Control { get; }

        Control[] Panes { get; }

        string Caption { get; }

        string Description { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        DockingPosition DefaultDockingPosition { get; }

        DockingPosition PossibleDockingPositions { get; }
    }
}
