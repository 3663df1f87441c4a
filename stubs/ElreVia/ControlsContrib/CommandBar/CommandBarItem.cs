// Stand-in for the host platform: an item of a command bar (menu).
using System;

namespace _3S.ElreVia.ControlsContrib.CommandBar
{
    public class CommandBarItem
    {
        public string Text { get; set; }
    }
}
