/*
 * Shows live values of a SoftMotion axis's variables in read-only text boxes while a login is
 * active. Initialize hooks login and logout events from an AppStateWatcher. Login enables the
 * control and creates one watch per variable through OCH. Logout disables the control and releases
 * those watches. Each watch has a callback that writes a filtered string into its own text box.
 * The list m_ovrs holds the active watches and is shared by the create, release, suspend, resume
 * and Dispose paths.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    #region Class OnlineControlSML
    /// <summary>
    /// Shows the SML varaibles.
    /// </summary>
    internal partial class OnlineControlSML : UserControl
    {
        #region Member variables
        /// <summary>
        /// Null until Initialize runs; CreateWatches uses it without a null check, so login
        /// handling needs Initialize to have run first.
        /// </summary>
        private ISMDeviceContext m_smc;
        private AppStateWatcher m_appStateWatcher;
        /// <summary>
        /// Holds only the currently created watches; it is empty while logged out, so
        /// SuspendWatches and ResumeWatches then act on nothing.
        /// </summary>
        private List<IOnlineVarRef> m_ovrs;
        #endregion

        #region Constructors
        /// <summary>
        /// Class constructor.
        /// </summary>
        public OnlineControlSML()
        {
            InitializeComponent();
            this.m_smc = null;
            this.m_appStateWatcher = null;
            this.m_ovrs = new List<IOnlineVarRef>();
        }
        #endregion

        #region Methods
        #region private


        #endregion
        #endregion

        #region public

        /// <summary>
        /// Method to initialize the control.
        /// </summary>
        /// <param name="smc">The SoftMotion device context.</param>
        public void Initialize(ISMDeviceContext smc)
        {
            this.m_smc = smc;
            this.m_appStateWatcher = new AppStateWatcher(smc);
            this.m_appStateWatcher.AfterLogin += OnAfterLogin;
            this.m_appStateWatcher.AfterLogout += OnAfterLogout;
            // The control starts disabled; if a login is already active here, the login handler is
            // run directly so the watches appear at once instead of waiting for the next
            // AfterLogin event.
            this.Enabled = false;
            if (this.m_appStateWatcher.IsLoggedIn())
            {
                OnAfterLogin(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Suspend the watches.
        /// </summary>
        public void SuspendWatches()
        {
            OCH.SuspendWatches(this.m_ovrs);
        }

        /// <summary>
        /// Resume the watches.
        /// </summary>
        public void ResumeWatches()
        {
            OCH.ResumeWatches(this.m_ovrs);
        }

        /// <summary>
        /// Returns true if a program is loaded to a connected device.
        /// </summary>
        /// <returns>True if a program is loaded to a connected device.</returns>
        private bool IsLoggedIn()
        {
            return this.m_appStateWatcher.IsLoggedIn();
        }
        #endregion

        #region Events
        private void OnAfterLogin(object sender, EventArgs e)
        {
            this.Enabled = true;
            CreateWatches();
        }

        private void OnAfterLogout(object sender, EventArgs e)
        {
            this.Enabled = false;
            ReleaseWatches();
        }

        /// <summary>
        /// Create the watches for the SML variables.
        /// </summary>
        private void CreateWatches()
        {
            // Releasing first keeps a repeated login from adding a second set of watches to
            // m_ovrs.
            ReleaseWatches();
            // Each tuple pairs a variable name with the callback that fills one text box; for the
            // function-block error, only element 0 of the array is watched.
            List<Tuple<string, OnlineVarRefEventHandler>> varNameAndCallback = new List<Tuple<string, OnlineVarRefEventHandler>>();
            varNameAndCallback.Add(Tuple.Create<string, OnlineVarRefEventHandler>("nAxisState", OnAxisStateChanged));
            varNameAndCallback.Add(Tuple.Create<string, OnlineVarRefEventHandler>("wCommunicationState", OnComStateChanged));
            varNameAndCallback.Add(Tuple.Create<string, OnlineVarRefEventHandler>("fbeFBError[0].eError", OnFBErrorChanged));
            varNameAndCallback.Add(Tuple.Create<string, OnlineVarRefEventHandler>("uiDriveInterfaceError", OnDriveInterfaceErrorChanged));
            varNameAndCallback.Add(Tuple.Create<string, OnlineVarRefEventHandler>("strDriveInterfaceError", OnDriveInterfaceErrorStrChanged));

            _3S.ElreVia.DeviceObject.IDeviceObject axisDev = this.m_smc.GetDevice(false);
            // Watches are created only when the device exists and the application GUID is not
            // empty; otherwise m_ovrs stays empty and the text boxes keep their previous text.
            if (axisDev != null && this.m_smc.GetAppGuid() != Guid.Empty)
                this.m_ovrs.AddRange(OCH.CreateWatches(varNameAndCallback, this.m_smc, axisDev.MetaObject.Name));
        }

        private void OnAxisStateChanged(IOnlineVarRef varRef)
        {
            // Each callback passes the changed reference through OCH.StateFilter wrapped around a
            // converter: axis and communication states use translators, and the three error fields
            // use the plain value-to-string converter.
            this.tbAxisState.Text = OCH.StateFilter(OCH.TranslateAxisState)(varRef);
        }

        private void OnComStateChanged(IOnlineVarRef varRef)
        {
            this.tbCommunicationState.Text = OCH.StateFilter(OCH.TranslateCommunicationState)(varRef);
        }

        private void OnFBErrorChanged(IOnlineVarRef varRef)
        {
            this.tbFBError.Text = OCH.StateFilter(OCH.VarRefValToStr)(varRef);
        }

        private void OnDriveInterfaceErrorChanged(IOnlineVarRef varRef)
        {
            this.tbDriveInterfaceError.Text = OCH.StateFilter(OCH.VarRefValToStr)(varRef);
        }

        private void OnDriveInterfaceErrorStrChanged(IOnlineVarRef varRef)
        {
            this.tbDriveInterfaceErrorStr.Text = OCH.StateFilter(OCH.VarRefValToStr)(varRef);
        }

        #endregion

        private void ReleaseWatches()
        {
            OCH.ReleaseWatches(this.m_ovrs);
            // Clearing after the release keeps the same references from being suspended, resumed
            // or released again later.
            this.m_ovrs.Clear();
        }

        /// <summary>
        /// Clean-up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Watches are released before the state watcher is disposed, so nothing created at
                // login outlives the control.
                this.ReleaseWatches();
                if (m_appStateWatcher != null)
                {
                    this.m_appStateWatcher.Dispose();
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
    #endregion
}
