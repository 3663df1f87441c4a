// Stand-in for the host platform: the navigator view of the devices ("Devices", the device tree):
// the primary project's objects in a tree-table view, each shown as the plug-ins' navigator
// extensions render it, and only where all their filters let it show (a hidden node hides the nodes
// below it). Its selection is the primary project's selection. It sorts by name or type, ascending
// or descending; performing its action on the selection opens the selected objects' editors.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Host;

namespace _3S.ElreVia.NavigatorControl
{
    /// <summary>
    /// Rebuilds its whole model from the primary project's object stubs after each add, remove,
    /// rename, project switch, sort change or selection set, and asks each plug-in extension
    /// (created once, at construction) for its filter and rendering callbacks anew at every node.
    /// Rebuild sets _bRebuilding while it replaces the rows and selects them again, so the
    /// selection events the tree raises during that pass are not written back to the project as a
    /// partial selection. Only selection changes made outside a rebuild reach the project.
    /// </summary>
    [TypeGuid("{37311807-6228-42fd-8258-23b4c2669f54}")]
    public class NavigatorControl : UserControl, IView, INavigatorControl
    {
        /// <summary>The structured view the devices navigator shows: the device tree.</summary>
        public static readonly Guid DeviceTree = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

        private readonly TreeTableView _tree = new TreeTableView { Dock = DockStyle.Fill };
        private readonly DefaultTreeTableModel _model = new DefaultTreeTableModel();
        private readonly List<INavigatorControlExtension> _extensions;
        private bool _bRebuilding;

        public NavigatorControl()
        {
            Name = "Devices";
            _model.AddColumn("Devices", HorizontalAlignment.Left, null, null, true);
            _tree.Model = _model;
            Controls.Add(_tree);
            _extensions = ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(INavigatorControlExtension).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance(g)).OfType<INavigatorControlExtension>().ToList();
            _tree.SelectionChanged += (s, e) =>
            {
                if (!_bRebuilding && SystemInstances.Engine.Projects.PrimaryProject is Project project)
                    project.SelectedSVNodes = _tree.SelectedNodes.Select(n => (ISVNode)new SVNode(project.Handle, ((Node)_tree.GetModelNode(n)).Stub.ObjectGuid)).ToArray();
            };
            SystemInstances.ObjectMgr.ObjectAdded += OnObjectAdded;
            SystemInstances.ObjectMgr.ObjectRemoved += OnObjectRemoved;
            SystemInstances.ObjectMgr.ObjectRenamed += OnObjectRenamed;
            SystemInstances.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
            Rebuild();
        }

        private void OnObjectAdded(object sender, ObjectEventArgs e) => Rebuild();

        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e) => Rebuild();

        private void OnObjectRenamed(object sender, ObjectRenamedEventArgs e) => Rebuild();

        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject) => Rebuild();

        /// <summary>A closed navigator follows the projects no longer.</summary>
        protected override void Dispose(bool disposing)
        {
            SystemInstances.ObjectMgr.ObjectAdded -= OnObjectAdded;
            SystemInstances.ObjectMgr.ObjectRemoved -= OnObjectRemoved;
            SystemInstances.ObjectMgr.ObjectRenamed -= OnObjectRenamed;
            SystemInstances.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
            base.Dispose(disposing);
        }

        public Control Control => this;

        public Control[] Panes => new Control[] { _tree };

        public string Caption => "Devices";

        public string Description => Caption;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public DockingPosition DefaultDockingPosition => DockingPosition.Left;

        public DockingPosition PossibleDockingPositions => DockingPosition.Left;

        public Guid StructuredViewGuid => DeviceTree;

        /// <summary>The nodes selected: the primary project's selection; setting them selects their rows.</summary>
        public ISVNode[] SelectedSVNodes
        {
            get => SystemInstances.Engine.Projects.PrimaryProject?.SelectedSVNodes ?? new ISVNode[0];
            set
            {
                if (SystemInstances.Engine.Projects.PrimaryProject is Project project)
                    project.SelectedSVNodes = value;
                Rebuild();
            }
        }

        /// <summary>Whether the view shows its own tool bar (it has none here).</summary>
        public bool ShowTools { get; set; } = true;

        public bool SortAscending { get; private set; } = true;

        public bool SortByType { get; private set; }

        /// <summary>The labels of the rows shown, indented by depth.</summary>
        public string[] Lines => _tree.Nodes.SelectMany(LinesOf).ToArray();

        private IEnumerable<string> LinesOf(TreeTableViewNode row) =>
            new[] { new string(' ', 2 * Depth(row)) + ((Node)_tree.GetModelNode(row)).Text }.Concat(Children(row).SelectMany(LinesOf));

        private static int Depth(TreeTableViewNode row) => row.Parent == null ? 0 : 1 + Depth(row.Parent);

        private IEnumerable<TreeTableViewNode> Children(TreeTableViewNode row)
        {
            ITreeTableNode node = _tree.GetModelNode(row);
            return Enumerable.Range(0, node.ChildCount).Select(i => _tree.GetViewNode(node.GetChild(i))).Where(r => r != null);
        }

        private void OnSortAscending(object sender, EventArgs e) => Sort(true, SortByType);

        private void OnSortDescending(object sender, EventArgs e) => Sort(false, SortByType);

        private void OnSortByName(object sender, EventArgs e) => Sort(SortAscending, false);

        private void OnSortByType(object sender, EventArgs e) => Sort(SortAscending, true);

        private void Sort(bool bAscending, bool bByType)
        {
            SortAscending = bAscending;
            SortByType = bByType;
            Rebuild();
        }

        /// <summary>The rows are always expanded.</summary>
        public void CollapseAll()
        {
        }

        public void ExpandAll() => _tree.ExpandAll();

        /// <summary>The user's double click or Return: each selected object opens in its default editor.</summary>
        protected void OnPerformAction(EventArgs e)
        {
            var frame = (Frame)SystemInstances.Engine.Frame;
            foreach (ISVNode node in SelectedSVNodes)
            {
                IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid);
                Guid factory = frame.GetDefaultEditorViewFactory(stub.ObjectType, null);
                if (factory != Guid.Empty)
                    frame.OpenEditorView(stub, factory, null);
            }
        }

        /// <summary>Shows the primary project's objects anew, as the extensions filter and render them.</summary>
        public void Rebuild()
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            _bRebuilding = true;
            try
            {
                _model.ClearRootNodes();
                if (project != null)
                    foreach (Node node in Nodes(project.Handle, SystemInstances.ObjectMgr.GetAllObjects(project.Handle)
                        .Select(g => SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, g)).Where(s => s.ParentObjectGuid == Guid.Empty && s.ObjectGuid != Host.WorkspaceObject.ObjectGuid)))
                        _model.AddRootNode(node);
                _tree.Refresh();
                var selected = new HashSet<Guid>((project?.SelectedSVNodes ?? new ISVNode[0]).Select(n => n.ObjectGuid));
                foreach (TreeTableViewNode row in Enumerable.Range(0, _tree.GetNodeCount(true)).Select(_tree.GetNodeAtRow))
                    row.Selected = selected.Contains(((Node)_tree.GetModelNode(row)).Stub.ObjectGuid);
            }
            finally
            {
                _bRebuilding = false;
            }
        }

        /// <summary>The nodes of the objects that all filters let show, sorted, with their children.</summary>
        private IEnumerable<Node> Nodes(int nProjectHandle, IEnumerable<IMetaObjectStub> stubs)
        {
            var shown = stubs.Where(s => _extensions.All(x => x.GetAdditionalFilterCallback(this)?.Invoke(this, s, null) ?? true));
            var sorted = SortByType ? shown.OrderBy(s => s.ObjectType.Name).ThenBy(s => s.Name) : shown.OrderBy(s => s.Name);
            foreach (IMetaObjectStub stub in SortAscending ? sorted : sorted.Reverse())
            {
                var node = new Node(stub, Render(stub));
                foreach (Node child in Nodes(nProjectHandle, stub.SubObjectGuids.Select(g => SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, g))))
                    node.Add(child);
                yield return node;
            }
        }

        /// <summary>The node's label: its name, as each extension's rendering changes it.</summary>
        private string Render(IMetaObjectStub stub)
        {
            string text = stub.Name;
            Color fore = ForeColor, back = BackColor;
            FontStyle style = FontStyle.Regular;
            Icon[] icons = new Icon[0];
            foreach (INavigatorControlExtension extension in _extensions)
                extension.GetAdditionalRenderingCallback(this)?.Invoke(this, stub, null, ref text, ref fore, ref back, ref style, ref icons);
            return text;
        }

        /// <summary>A row of the tree: an object and its label.</summary>
        private sealed class Node : ITreeTableNode
        {
            private readonly List<Node> _children = new List<Node>();

            public Node(IMetaObjectStub stub, string stText)
            {
                Stub = stub;
                Text = stText;
            }

            public IMetaObjectStub Stub { get; }

            public string Text { get; }

            public void Add(Node child)
            {
                child.Parent = this;
                _children.Add(child);
            }

            public int ChildCount => _children.Count;

            public bool HasChildren => _children.Count > 0;

            public ITreeTableNode Parent { get; private set; }

            public ITreeTableNode GetChild(int nIndex) => _children[nIndex];

            public int GetIndex(ITreeTableNode node) => _children.IndexOf(node as Node);

            public object GetValue(int nColumnIndex) => Text;

            public void SetValue(int nColumnIndex, object value)
            {
            }

            public bool IsEditable(int nColumnIndex) => false;

            public void SwapChildren(int nIndex1, int nIndex2)
            {
            }
        }
    }
}
