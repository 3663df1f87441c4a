// Stand-in for the host platform: an item of a command bar (menu).
using System;

namespace _3S.ElreVia.ControlsContrib.CommandBar
{
    public class CommandBarControl : CommandBarItem
    {
        public event EventHandler Click;

        /// <summary>The item was chosen: its Click handlers run.</summary>
        internal void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
    }
}
