/*
 * A WinForms editor base that can embed a WPF UserControl and gives access to one project object
 * through the object manager. SetObject records the project handle and GUID, and Reload docks the
 * WPF view inside an ElementHost once. GetObjectToRead and GetObjectToModify fetch the object
 * lazily and cache it in a single field. Save writes a modifiable copy back and always clears that
 * cache. Equality depends only on the handle and GUID, and most IEditor members are overridable
 * no-op defaults.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;

namespace FenveZa.OfflineCyclicData.Views.WinformsHost
{
    internal class BaseEditor : UserControl, IEditor, IEditorView
    {
        /// <summary>
        /// Holds either a read copy or a modifiable copy, told apart by IsToModify; Save and
        /// SetObject clear it.
        /// </summary>
        private IMetaObject _metaObject;
        private ElementHost _eh;
        private System.Windows.Controls.UserControl _wpfView;
        /// <summary>
        /// Set once the view is hosted, so later Reload calls do not add a second ElementHost.
        /// </summary>
        private bool _loaded;

        protected System.Windows.Controls.UserControl WpfView
        {
            get { return _wpfView; }
            set { _wpfView = value; }
        }

        protected BaseEditor(System.Windows.Controls.UserControl wpfView)
        {
            _wpfView = wpfView;
        }

        public BaseEditor()
        {
        }

        public virtual void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // Switching objects while an unsaved modifiable copy is held is refused; calling Save
            // first clears the field.
            if (_metaObject != null && _metaObject.IsToModify)
            {
                throw new InvalidOperationException("Previous meta object still modifyable");
            }
            _metaObject = null;
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public virtual void Reload()
        {
            // Nothing is hosted when no WPF view was supplied through the constructor or the
            // WpfView setter.
            if (_wpfView != null && !_loaded)
            {
                Padding = new Padding(1);
                _eh = new ElementHost();
                _eh.Dock = DockStyle.Fill;
                _eh.Child = _wpfView;
                Controls.Add(_eh);
                Dock = DockStyle.Fill;
                _loaded = true;
            }
        }

        public virtual void Save(bool bCommit)
        {
            try
            {
                // Read copies are not written back. The finally block drops whatever copy is held,
                // even if writing throws, so the next Get call fetches from the object manager
                // again.
                if (_metaObject != null && _metaObject.IsToModify)
                {
                    SystemInstances.ObjectMgr.SetObject(_metaObject, true, this);
                }
            }
            finally
            {
                _metaObject = null;
            }
        }

        public IMetaObject GetObjectToModify()
        {
            try
            {
                // An already modifiable copy is reused; a cached read copy is replaced by a
                // modifiable one.
                if (_metaObject != null && _metaObject.IsToModify)
                {
                    return _metaObject;
                }
                _metaObject = SystemInstances.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);
            }
            catch
            {
                // Any failure gives null instead of an exception and also discards a previously
                // cached read copy.
                _metaObject = null;
            }
            return _metaObject;
        }

        public IMetaObject GetObjectToRead()
        {
            try
            {
                // Returns whatever is cached, so after GetObjectToModify this hands back the
                // modifiable copy.
                if (_metaObject == null)
                {
                    _metaObject = SystemInstances.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);
                }
                return _metaObject;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }

        public virtual bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public virtual void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        public Control Control
        {
            get { return this; }
        }

        public virtual Control[] Panes
        {
            get { return null; }
        }

        public virtual string Caption
        {
            get { return "SetCaption"; }
        }

        public virtual string Description
        {
            get { return "SetDescription"; }
        }

        public virtual Icon SmallIcon { get; protected set; }

        public virtual Icon LargeIcon { get; protected set; }

        public virtual DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Floating; }
        }

        public virtual DockingPosition PossibleDockingPositions
        {
            get { return DefaultDockingPosition; }
        }

        public virtual int ComparePositions(long nPosition1, long nPosition2)
        {
            return 0;
        }

        public virtual IEditor Editor
        {
            get { return this; }
        }

        public virtual void GetSelection(out long nPosition, out int nLength)
        {
            nPosition = -1L;
            nLength = 0;
        }

        public virtual void Mark(long nPosition, int nLength, object tag)
        {
        }

        public virtual void Select(long nPosition, int nLength)
        {
        }

        public virtual void UnmarkAll(object tag)
        {
        }

        public override bool Equals(object obj)
        {
            BaseEditor other = obj as BaseEditor;
            // Two editors are equal when they show the same object in the same project, whatever
            // view or cached copy each holds.
            return other != null && ProjectHandle == other.ProjectHandle && ObjectGuid == other.ObjectGuid;
        }

        public override int GetHashCode()
        {
            return ProjectHandle.GetHashCode() ^ ObjectGuid.GetHashCode();
        }

        protected T GetView<T>() where T : class
        {
            return _wpfView as T;
        }

        protected static Form GetMainForm()
        {
            // A zero handle means the frame has no native window yet, so null is returned;
            // FromHandle also gives null when the control at that handle is not a Form.
            IntPtr handle = ((IWin32Window)SystemInstances.FrameForm).Handle;
            if (handle != IntPtr.Zero)
            {
                return Control.FromHandle(handle) as Form;
            }
            return null;
        }
    }
}
