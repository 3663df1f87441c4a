// Stand-in for the host platform: a context menu of command-bar items, shown as a Windows Forms context menu (a check box
// shows its check mark; choosing an item runs its Click handlers).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.ControlsContrib.CommandBar
{
    public class CommandBarContextMenu
    {
        public CommandBarItemCollection Items { get; } = new CommandBarItemCollection();

        public void Show(Control control, Point point)
        {
            var menu = new ContextMenuStrip();
            foreach (CommandBarItem item in Items)
            {
                if (item is CommandBarSeparator)
                {
                    menu.Items.Add(new ToolStripSeparator());
                    continue;
                }
                var menuItem = new ToolStripMenuItem(item.Text) { Checked = (item as CommandBarCheckBox)?.IsChecked ?? false };
                if (item is CommandBarControl commandBarControl)
                    menuItem.Click += (sender, e) => commandBarControl.PerformClick();
                menu.Items.Add(menuItem);
            }
            menu.Show(control, point);
        }
    }
}
