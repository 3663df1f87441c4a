// Stand-in for the host platform: a tool the toolbox offers to the active editor.
using System.Drawing;

namespace _3S.ElreVia.ToolBox
{
    public interface IToolBoxItem
    {
        string Name { get; }

        string Description { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        bool Draggable { get; }

        bool Enabled { get; }

        IToolBoxCategory Category { get; }
    }
}
