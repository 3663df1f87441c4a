// Stand-in for the host platform: the toolbox window: lists the items of the active view, anew
// when the view says they changed; choosing one makes it the selected item.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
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
            if (_selected != null && !_list.Items.Contains(_selected))
                SelectedItem = null;
        }

        /// <summary>Shown first, the toolbox lists the items of the active view.</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (SystemInstances.Engine.Frame.ActiveView is IHasToolBoxItems owner)
                InvalidateItems(owner);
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
