// Written from its callers (VisualEditorFactory.Create, the visual editor, CoordinateStatusBar,
// BrowserOnlineMode, VisualDiffContentProvider): the editor view the frame holds for a
// visualization. It shows the visual editor, or, while the application runs in the browser online
// mode, the browser in its place, with the zoom field under it; everything the frame asks of the view goes to the visual editor.
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualEditor
{
    public class CompoundVisualEditor : UserControl, IEditorView, ICompoundVisualEditor, INotifyOnVisibilityChanged
    {
        private readonly VisualEditor _visualEditor;
        private BrowserOnlineMode _browserOnlineMode;

        public CompoundVisualEditor()
        {
            _visualEditor = new VisualEditor(this);
            _visualEditor.Dock = DockStyle.Fill;
            Controls.Add(_visualEditor);
            _visualEditor.ZoomControl = new ZoomControl(_visualEditor) { Dock = DockStyle.Bottom };
            Controls.Add(_visualEditor.ZoomControl);
        }

        /// <summary>The visual editor inside (callers cast it to <see cref="VisualEditor"/>).</summary>
        public IVisualEditor VisualEditor => _visualEditor;

        /// <summary>The size the visualization is shown at: that of the editor's area.</summary>
        internal Size VisuEditorSize => ClientSize;

        /// <summary>Shows the application's visualization in the browser in place of the editor.</summary>
        internal void SwitchToWebbrowserOnlineMode(Guid onlineApplicationGuid)
        {
            SwitchToWebbrowserOfflineMode();
            _browserOnlineMode = new BrowserOnlineMode(this, onlineApplicationGuid);
            _browserOnlineMode.ZoomFactor = _visualEditor.ZoomFactor;
            Control browser = _browserOnlineMode.Control;
            if (browser != null)
            {
                browser.Dock = DockStyle.Fill;
                Controls.Add(browser);
                _visualEditor.Visible = false;
            }
        }

        /// <summary>Closes the browser (if open) and shows the editor again.</summary>
        internal void SwitchToWebbrowserOfflineMode()
        {
            if (_browserOnlineMode == null)
                return;
            Control browser = _browserOnlineMode.Control;
            if (browser != null)
                Controls.Remove(browser);
            _browserOnlineMode.Dispose();
            _browserOnlineMode = null;
            _visualEditor.Visible = true;
        }

        /// <summary>
        /// Called by the visual editor before it saves. This view holds no frame-interface editor
        /// beside the visual editor, so there are no node states of one to keep.
        /// </summary>
        internal void SaveFrameInterfaceNodeStates()
        {
        }

        public void OnVisibilityChanged(bool bVisible)
        {
            _browserOnlineMode?.OnVisibilityChanged(bVisible);
            _visualEditor.OnVisibilityChanged(bVisible);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                SwitchToWebbrowserOfflineMode();
            base.Dispose(disposing);
        }

        #region IEditorView, IView, IEditor: the visual editor's

        public int ProjectHandle => _visualEditor.ProjectHandle;
        public Guid ObjectGuid => _visualEditor.ObjectGuid;
        public void SetObject(int nProjectHandle, Guid objectGuid) => _visualEditor.SetObject(nProjectHandle, objectGuid);
        public void Reload() => _visualEditor.Reload();
        public void Save(bool bCommit) => _visualEditor.Save(bCommit);
        public IEditor Editor => _visualEditor;
        public IMetaObject GetObjectToRead() => _visualEditor.GetObjectToRead();
        public IMetaObject GetObjectToModify() => _visualEditor.GetObjectToModify();
        public Control Control => this;
        public Control[] Panes => new Control[] { this };
        public string Caption => _visualEditor.Caption;
        public string Description => _visualEditor.Description;
        public Icon SmallIcon => _visualEditor.SmallIcon;
        public Icon LargeIcon => _visualEditor.LargeIcon;
        public DockingPosition DefaultDockingPosition => _visualEditor.DefaultDockingPosition;
        public DockingPosition PossibleDockingPositions => _visualEditor.PossibleDockingPositions;
        public void Select(long nPosition, int nLength) => _visualEditor.Select(nPosition, nLength);
        public void GetSelection(out long nPosition, out int nLength) => _visualEditor.GetSelection(out nPosition, out nLength);
        public int ComparePositions(long nPosition1, long nPosition2) => _visualEditor.ComparePositions(nPosition1, nPosition2);
        public void Mark(long nPosition, int nLength, object tag) => _visualEditor.Mark(nPosition, nLength, tag);
        public void UnmarkAll(object tag) => _visualEditor.UnmarkAll(tag);
        public bool CanExecuteStandardCommand(Guid commandGuid) => _visualEditor.CanExecuteStandardCommand(commandGuid);
        public void ExecuteStandardCommand(Guid commandGuid) => _visualEditor.ExecuteStandardCommand(commandGuid);

        #endregion
    }
}
