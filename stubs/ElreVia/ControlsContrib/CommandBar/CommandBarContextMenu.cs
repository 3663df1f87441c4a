// Stand-in for the host platform: a context menu of command-bar items.
using System;

namespace _3S.ElreVia.ControlsContrib.CommandBar
{
    public class CommandBarContextMenu
    {
    }
}
