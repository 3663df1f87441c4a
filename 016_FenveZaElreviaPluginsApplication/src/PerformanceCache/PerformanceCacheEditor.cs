/*
 * Shows the performance cache of one application as a WinForms editor view that hosts a WPF
 * PerformanceCacheView inside an ElementHost. The host passes a project handle and object guid to
 * SetObject, which walks up to the enclosing ICTApplication and initialises the view with that
 * application's guid. One cached meta object in _metaObject serves both reads and writes:
 * GetObjectToModify swaps it for a modifiable copy, and Save hands that copy back and clears it.
 * While the window handle exists, static language model and library loader events are routed to
 * the hosted view, which adds, removes or refreshes its entries.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.LibManObject;
// using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Device; (no type of it is in the repository; nothing of it is used)
// using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Library; (no type of it is in the repository; nothing of it is used)
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Properties;
using FenveZa.MachineControlStudio.Common.ExtensionMethods;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using SystemInstance = _3S.ElreVia.Core.SystemInstances;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache
{
    [TypeGuid("{9985DFD7-C956-4408-947B-8898B1A60F29}"),
    StorageVersion("1.4.0"),
    AssociatedOnlineHelpTopic("devices_mci.chm::/place_code_in_the_performance_.htm")]
    public class PerformanceCacheEditor : UserControl, IEditorView
    {
        /// <summary>
        /// Casts the global language model manager to the interface that exposes the signature and
        /// code generation events used below; the cast is evaluated again on every access.
        /// </summary>
        private static _3S.ElreVia.Core.LanguageModel.ILanguageModelManager20 LanguageModelManager
        {
            get { return (SystemInstance.LanguageModelMgr as ILanguageModelManager20); }
        }

        /// <summary>
        /// Shared by all editor instances and fetched from the system only on the first use of
        /// LibLoader.
        /// </summary>
        private static ILibraryLoader14 _libLoader = null;
        private static ILibraryLoader14 LibLoader
        {
            get
            {
                return _libLoader ?? (_libLoader = CoreHelper.GetSystemInstance<ILibraryLoader14>());
            }
        }

        public PerformanceCacheEditor()
        {
            InitializeComponent();
        }

        #region IEditorView interface member functions
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }
        #endregion

        #region IView interface member functions
        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        public System.Windows.Forms.Control[] Panes
        {
            get { return null; }
        }

        public string Caption
        {
            get { return String.Format("Performance Cache ({0})", GetDeviceName()); }
        }

        public string Description
        {
            get
            {
                return "Performance Cache";
            }
        }

        public Icon SmallIcon
        {
            get { return Resources.PerformanceCache16.ToIcon(); }
        }

        public Icon LargeIcon
        {
            get { return Resources.PerformanceCache16.ToIcon(); }
        }

        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Document; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Left | DockingPosition.Right | DockingPosition.Top | DockingPosition.Bottom | DockingPosition.Float | DockingPosition.Document; }
        }
        #endregion

        #region Selection
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        public void UnmarkAll(object tag)
        {
        }

        public void Select(long nPosition, int nLength)
        {
        }

        public void GetSelection(out long nPosition, out int nLength)
        {
            nLength = 0;
            nPosition = 0;
        }

        public int ComparePositions(long nPosition1, long nPosition2)
        {
            return -1;
        }
        #endregion

        #region IEditor Member
        public IEditor Editor
        {
            get { return this; }
        }

        private IMetaObject _metaObject = null;
        /// <summary>
        /// Returns the cached object only when it is already modifiable; a read-only cached copy is
        /// replaced by a fresh modifiable one for the same project and object. Any exception from
        /// the object manager empties the cache and yields null.
        /// </summary>
        public IMetaObject GetObjectToModify()
        {
            try
            {
                if ((_metaObject != null) && _metaObject.IsToModify)
                {
                    return _metaObject;
                }
                _metaObject = SystemInstance.ObjectMgr.GetObjectToModify(this.ProjectHandle, this.ObjectGuid);
            }
            catch
            {
                _metaObject = null;
            }

            return _metaObject;
        }

        public IMetaObject GetObjectToRead()
        {
            try
            {
                // Returns whatever is cached, which may be the modifiable copy from
                // GetObjectToModify, and asks the object manager only when nothing is cached. A
                // failure gives null and leaves the cache as it was.
                return _metaObject ?? (_metaObject = SystemInstance.ObjectMgr.GetObjectToRead(this.ProjectHandle, this.ObjectGuid));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public Guid ObjectGuid
        {
            get;
            private set;
        }

        public int ProjectHandle
        {
            get;
            private set;
        }

        /// <summary>
        /// Only asks the hosted view to refresh; the cached meta object is kept.
        /// </summary>
        public void Reload()
        {
            PerformanceCacheView pcView = _eh.Child as PerformanceCacheView;
            if (pcView != null)
            {
                pcView.Refresh();
            }
        }

        public void Save(bool bCommit)
        {
            // save performance cache object if available
            if (_metaObject != null && _metaObject.IsToModify)
            {
                // Writes the modifiable copy back and drops it, so the next read fetches the
                // stored state. A read-only cached copy is left in place and nothing is written.
                SystemInstance.ObjectMgr.SetObject(_metaObject, bCommit, this);
                _metaObject = null;
            }
        }

        /// <summary>
        /// Throws while a modifiable copy is still held, so a pending copy has to be saved before
        /// the editor is moved to another object.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            if (_metaObject != null && _metaObject.IsToModify)
            {
                throw new System.InvalidOperationException("Previous meta object still modifyable");
            }

            // Clearing the cache here makes GetObjectToRead below load the new object instead of
            // returning the previous one.
            _metaObject = null;

            // Both values must be set before GetObjectToRead, which uses them to locate the
            // object.
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;


            // If no ICTApplication lies above the object, the view is left uninitialised.
            FenveZa.Elrevia.Plugins.ApplicationsProgramming.ICTApplication app = ProjectHelper.FindObjectAbove<FenveZa.Elrevia.Plugins.ApplicationsProgramming.ICTApplication>(GetObjectToRead());
            if (app != null)
            {
                // Open application
                PerformanceCacheView pcView = _eh.Child as PerformanceCacheView;
                if (pcView != null)
                {
                    // The view keeps this application guid; the event handlers compare incoming
                    // events against it.
                    pcView.Initialise(((_3S.ElreVia.Core.Online.IOnlineApplicationObject)app).ApplicationGuid, this);
                }
            }
        }
        #endregion
        /// <summary>
        /// Forwards a newly inserted signature to the view when the event belongs to the view's
        /// application or carries an empty application guid. The wrapper's second argument is true
        /// exactly in the empty-guid case; events without a new signature are ignored.
        /// </summary>
        private void OnLanguageModelManagerSignatureInserted(object sender, SignatureChangedEventArgs e)
        {
            PerformanceCacheView pcView = _eh.Child as PerformanceCacheView;
            if (pcView != null)
            {
                if (e.NewSignature != null)
                {
                    var newSignature = new SignatureWrapper(e.NewSignature as ISignature3, e.ApplicationGuid == Guid.Empty);
                    if (e.ApplicationGuid == pcView.ApplicationGuid || e.ApplicationGuid == Guid.Empty)
                    {
                        pcView.AddSignature(newSignature);
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of the insert handler: removes the old signature under the same application guid
        /// rule and ignores events without an old signature.
        /// </summary>
        private void LanguageModelManager_SignatureDeleted(object sender, SignatureChangedEventArgs e)
        {
            PerformanceCacheView pcView = _eh.Child as PerformanceCacheView;
            if (pcView != null)
            {
                if (e.OldSignature != null)
                {
                    var oldSignature = new SignatureWrapper(e.OldSignature as ISignature3, e.ApplicationGuid == Guid.Empty);
                    if (e.ApplicationGuid == pcView.ApplicationGuid || e.ApplicationGuid == Guid.Empty)
                    {
                        pcView.RemoveSignature(oldSignature);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes only when the changed library set belongs to the view's application.
        /// </summary>
        private void OnLibrarySetChanged(object sender, LibrarySetChangedEventArgs e)
        {
            PerformanceCacheView pcView = _eh.Child as PerformanceCacheView;

            if ((pcView != null) && (pcView.ApplicationGuid == e.AppObjectGuid) )
            {
                pcView.Refresh();
            }
        }

        /// <summary>
        /// Runs after code generation and refreshes the view whatever application was generated.
        /// </summary>
        private void FullRefresh(object sender, EventArgs e)
        {
            PerformanceCacheView pcView = _eh.Child as PerformanceCacheView;

            if ((pcView != null))
            {
                pcView.Refresh();
            }
        }

        /// <summary>
        /// Subscribing when the handle is created and unsubscribing when it is destroyed ties these
        /// static event subscriptions to the window's lifetime; without the removal, the static
        /// managers would keep delegates pointing at a closed editor.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            LanguageModelManager.SignatureInserted += new SignatureChangedEventHandler(OnLanguageModelManagerSignatureInserted);
            LanguageModelManager.SignatureDeleted += new SignatureChangedEventHandler(LanguageModelManager_SignatureDeleted);
            LibLoader.LibrarySetChanged += OnLibrarySetChanged;
            LanguageModelManager.AfterGenerateCode += new CompileEventHandler(FullRefresh);
            base.OnHandleCreated(e);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            LanguageModelManager.SignatureInserted -= OnLanguageModelManagerSignatureInserted;
            LanguageModelManager.SignatureDeleted -= LanguageModelManager_SignatureDeleted;
            LanguageModelManager.AfterGenerateCode -= FullRefresh;
            LibLoader.LibrarySetChanged -= OnLibrarySetChanged;
            base.OnHandleDestroyed(e);
        }

        #region Object overrides

        /// <summary>
        /// Two editors are equal when they show the same object in the same project, whichever
        /// instances they are; GetHashCode combines the same two values, so equal editors hash
        /// alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            PerformanceCacheEditor editor = obj as PerformanceCacheEditor;
            return (editor != null) && (ProjectHandle == editor.ProjectHandle) && (ObjectGuid == editor.ObjectGuid);
        }

        public override int GetHashCode()
        {
            return ProjectHandle.GetHashCode() ^ ObjectGuid.GetHashCode();
        }

        #endregion
        /// <summary>
        /// Walks up from the edited object to the enclosing device and returns its name, falling
        /// back to "Unknown" when the object cannot be read or no device lies above it. Caption
        /// uses this name.
        /// </summary>
        private string GetDeviceName()
        {
            string result = "Unknown";

            IMetaObject metaObject = GetObjectToRead();
            if (metaObject != null)
            {
                IDeviceObject device = ProjectHelper.FindObjectAbove<IDeviceObject>(metaObject);

                if (device != null)
                {
                    return device.MetaObject.Name;
                }
            }

            return result;
        }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Hosts the WPF view; every handler reaches the view through Child and does nothing when
        /// Child is not a PerformanceCacheView.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost _eh;
        private PerformanceCacheView _performanceCacheView1;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._eh = new System.Windows.Forms.Integration.ElementHost();
            this._performanceCacheView1 = new PerformanceCacheView();
            this.SuspendLayout();
            // 
            // _eh
            // 
            this._eh.Dock = System.Windows.Forms.DockStyle.Fill;
            this._eh.Location = new System.Drawing.Point(3, 3);
            this._eh.Margin = new System.Windows.Forms.Padding(5);
            this._eh.Name = "_eh";
            this._eh.Size = new System.Drawing.Size(555, 416);
            this._eh.TabIndex = 0;
            this._eh.Text = "_eh";
            this._eh.Child = this._performanceCacheView1;
            // 
            // PerformanceCacheEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._eh);
            this.Name = "PerformanceCacheEditor";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(561, 422);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
