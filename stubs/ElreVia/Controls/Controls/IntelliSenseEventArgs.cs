// Stand-in for the host platform: how the IntelliSense list closed: the item chosen, or none (escaped).
using System;

namespace _3S.ElreVia.Controls.Controls
{
    public class IntelliSenseEventArgs : EventArgs
    {
        public IntelliSenseEventArgs(IntelliSenseItem selectedItem)
        {
            SelectedItem = selectedItem;
        }

        public IntelliSenseItem SelectedItem { get; }
    }
}
