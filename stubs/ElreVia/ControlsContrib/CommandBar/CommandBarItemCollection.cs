// Stand-in for the host platform: the items of a command bar (menu), in order.
using System;
using System.Collections.ObjectModel;

namespace _3S.ElreVia.ControlsContrib.CommandBar
{
    public class CommandBarItemCollection : Collection<CommandBarItem>
    {
        public CommandBarCheckBox AddCheckBox(string stText)
        {
            var item = new CommandBarCheckBox { Text = stText };
            Add(item);
            return item;
        }

        public void AddSeparator() => Add(new CommandBarSeparator());

        public CommandBarControl AddButton(string stText, EventHandler clickHandler)
        {
            var item = new CommandBarControl { Text = stText };
            item.Click += clickHandler;
            Add(item);
            return item;
        }
    }
}
