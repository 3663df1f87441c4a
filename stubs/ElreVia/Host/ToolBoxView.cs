// Stand-in for the host platform: the toolbox window: lists the items of the view that offers
// them; choosing one makes it the selected item.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.ToolBox;

namespace _3S.ElreVia.Host
{
    public class ToolBoxView : UserControl, IView, IToolBoxView
    {
        private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name" };
        private IToolBoxItem _selected;

        public ToolBoxView()
        {
            Controls.Add(_list);
            _list.SelectedIndexChanged += (s, e) => SelectedItem = _list.SelectedItem as IToolBoxItem;
        }

        public event EventHandler SelectedItemChanged;

        public IToolBoxItem SelectedItem
        {
            get => _selected;
            set
            {
                if (value == _selected)
                    return;
                _selected = value;
                _list.SelectedItem = value;
                SelectedItemChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void InvalidateItems(IHasToolBoxItems owner)
        {
            _list.Items.Clear();
            _list.Items.AddRange((owner.ToolBoxItems ?? new IToolBoxItem[0]).Cast<object>().ToArray());
            if (!_list.Items.Contains(_selected))
                SelectedItem = null;
        }

        public Control Control => this;

        public Control[] Panes => new Control[] { this };

        public string Caption => "ToolBox";

        public string Description => Caption;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public DockingPosition DefaultDockingPosition => DockingPosition.Right;

        public DockingPosition PossibleDockingPositions => DockingPosition.Left | DockingPosition.Right | DockingPosition.Floating;
    }
}
