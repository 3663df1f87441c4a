// Stand-in for the host platform: the device editor as an editor view: the tabs of the device's
// editor pages, the frame its communication editor works through (the device, read or opened for
// modification through the connector editors' frame), the page on the tab in front and the
// editors of its connectors.
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{c316ab8f-76a5-4e9e-9c41-3304a6f77a99}")]
    public class DeviceEditorView : IEditorView, IDeviceEditorFrame, IDeviceEditorFrame2, IEditorFrameBase
    {
        private readonly ConnectorEditorFrame _frame;
        private readonly TabControl _tabControl;

        public DeviceEditorView(int nProjectHandle, Guid objectGuid, ConnectorEditorFrame frame, TabControl tabs, IBaseDeviceEditor[] editors)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            _frame = frame;
            _tabControl = tabs;
            BaseDeviceEditors = editors;
        }

        public IBaseDeviceEditor[] BaseDeviceEditors { get; }

        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }

        public IDeviceObject GetDeviceObject(bool bToModify) => _frame.GetAssociatedDeviceObject(bToModify);

        public IEditorView Editor => this;

        IEditor IEditorView.Editor => this;

        public IEditorPage GetActiveEditorPage() => _tabControl.TabCount > 0 && _tabControl.SelectedTab?.Controls.Count > 0 ? _tabControl.SelectedTab.Controls[0] as IEditorPage : null;

        public Control Control => _tabControl;

        public Control[] Panes => new Control[] { _tabControl };

        public string Caption => SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid).Name;

        public string Description => Caption;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public DockingPosition DefaultDockingPosition => DockingPosition.None;

        public DockingPosition PossibleDockingPositions => DockingPosition.None;

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        /// <summary>The pages read the device themselves when they are shown.</summary>
        public void Reload()
        {
        }

        /// <summary>Hands the device, if opened for modification, back to the object manager.</summary>
        /// <summary>Saves the editors' pages into the device, then the device (as the host's device editor saves).</summary>
        public void Save(bool bCommit)
        {
            foreach (IBaseDeviceEditor editor in BaseDeviceEditors)
                editor.Save(bCommit);
            _frame.Save();
        }

        public IMetaObject GetObjectToRead() => SystemInstances.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);

        public IMetaObject GetObjectToModify() => SystemInstances.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);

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
    }
}
