// Stand-in for the host platform: the property view: shows the property tree of the active view, or of the pane in it that
// provides one (name = value, an enum as its chosen text), and passes the user's changes on.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.PropertyView;

namespace _3S.ElreVia.Host
{
    public class PropertyView : UserControl, IView, IPropertyViewEx2
    {
        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill };

        public PropertyView()
        {
            Controls.Add(_tree);
        }

        public event PropertyViewModelEventHandler ChangedViewProperties;

        /// <summary>The root nodes shown, as the provider gave them at the last UpdateModel.</summary>
        public IPropertyViewNode[] RootNodes { get; private set; } = new IPropertyViewNode[0];

        public void UpdateModel()
        {
            IView view = SystemInstances.Engine.Frame.ActiveView;
            RootNodes = (view as IPropertyViewModelProvider ?? ProviderOf(view?.Control))?.PropertyRootNodes ?? new IPropertyViewNode[0];
            _tree.Nodes.Clear();
            foreach (IPropertyViewNode node in RootNodes)
                _tree.Nodes.Add(TreeNodeOf(node));
            _tree.ExpandAll();
        }

        /// <summary>The control, else the first control inside it (a pane of an editor of several), that provides properties.</summary>
        private static IPropertyViewModelProvider ProviderOf(Control control) =>
            control as IPropertyViewModelProvider ?? control?.Controls.Cast<Control>().Select(ProviderOf).FirstOrDefault(p => p != null);

        /// <summary>What the user does in the view: gives new values to properties.</summary>
        public void ChangeValues(IPropertyViewNode[] nodes, object[] values)
        {
            ChangedViewProperties?.Invoke(this, new PropertyViewModelEventArgs(nodes, values));
        }

        public static string TextOf(IPropertyViewItem item)
        {
            if (item == null)
                return "";
            object value = item.Type == PropertyViewType.ENUM && item.ObjectWrapper != null
                ? item.ObjectWrapper.ArrayListObject[Convert.ToInt32(item.ObjectWrapper.StandardObject)]
                : item.DataObject;
            return item.Name + " = " + value;
        }

        private static TreeNode TreeNodeOf(IPropertyViewNode node)
        {
            var tn = new TreeNode(TextOf(node.Item));
            foreach (IPropertyViewNode child in node.Children)
                tn.Nodes.Add(TreeNodeOf(child));
            return tn;
        }

        public Control Control => this;

        public Control[] Panes => new Control[] { this };

        public string Caption => "Properties";

        public string Description => Caption;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public DockingPosition DefaultDockingPosition => DockingPosition.Right;

        public DockingPosition PossibleDockingPositions => DockingPosition.Left | DockingPosition.Right | DockingPosition.Floating;
    }
}
