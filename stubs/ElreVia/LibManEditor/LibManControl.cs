// Stand-in for the host platform: the library manager's editor: the libraries the library manager
// references, in a tree-table view, and beside them on tabs what the selected library holds (its
// name, version and company; here as text, no web browser).
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.LibManObject;

namespace _3S.ElreVia.LibManEditor
{
    public class LibManControl : UserControl, IEditorView
    {
        private readonly ContentsControl _contentsControl = new ContentsControl { Dock = DockStyle.Fill };

        public LibManControl()
        {
            Controls.Add(_contentsControl);
        }

        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        /// <summary>Shows the library manager's libraries.</summary>
        public void Reload() => _contentsControl.Show((ILibManObject)GetObjectToRead().Object);

        /// <summary>The editor changes nothing itself.</summary>
        public void Save(bool bCommit)
        {
        }

        public IEditor Editor => this;

        public IMetaObject GetObjectToRead() => SystemInstances.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);

        public IMetaObject GetObjectToModify() => SystemInstances.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);

        public Control Control => this;

        public Control[] Panes => new Control[] { this };

        public string Caption => SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid).Name;

        public string Description => Caption;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public DockingPosition DefaultDockingPosition => DockingPosition.Document;

        public DockingPosition PossibleDockingPositions => DockingPosition.Document;

        public void Select(long nPosition, int nLength)
        {
        }

        public void GetSelection(out long nPosition, out int nLength)
        {
            nPosition = 0;
            nLength = 0;
        }

        public int ComparePositions(long nPosition1, long nPosition2) => nPosition1.CompareTo(nPosition2);

        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        public void UnmarkAll(object tag)
        {
        }

        public bool CanExecuteStandardCommand(Guid commandGuid) => false;

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        /// <summary>The editor's contents: the libraries (first pane) and the selected library's tabs (second pane).</summary>
        private sealed class ContentsControl : UserControl
        {
            private readonly TreeTableView _tree = new TreeTableView { Dock = DockStyle.Top, Height = 200 };
            private readonly DefaultTreeTableModel _model = new DefaultTreeTableModel();
            private readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill };
            private readonly TextBox _information = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true };

            public ContentsControl()
            {
                _model.AddColumn("Library", HorizontalAlignment.Left, null, null, true);
                _tree.Model = _model;
                var page = new TabPage("Information");
                page.Controls.Add(_information);
                _tabs.TabPages.Add(page);
                Controls.Add(_tabs);
                Controls.Add(_tree);
                _tree.SelectionChanged += (s, e) => _information.Text = string.Join(Environment.NewLine, _tree.SelectedNodes.Select(n => n.CellValues[0]));
            }

            public Control[] Panes => new Control[] { _tree, _tabs };

            public void Show(ILibManObject libraries)
            {
                _model.ClearRootNodes();
                foreach (ILibManItem item in libraries.GetAllLibraries(false))
                    _model.AddRootNode(new Row(item.Name));
            }
        }

        /// <summary>A library's row.</summary>
        private sealed class Row : ITreeTableNode
        {
            private readonly string _stName;

            public Row(string stName) => _stName = stName;

            public int ChildCount => 0;

            public bool HasChildren => false;

            public ITreeTableNode Parent => null;

            public ITreeTableNode GetChild(int nIndex) => null;

            public int GetIndex(ITreeTableNode node) => -1;

            public object GetValue(int nColumnIndex) => _stName;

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
