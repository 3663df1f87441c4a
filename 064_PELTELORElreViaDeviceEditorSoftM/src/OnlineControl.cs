/*
 * Shows live monitoring for one motion axis: a four-row table of set and actual values, text boxes
 * for axis state, communication state and errors, and a linear or rotary drive graphic. Initialize
 * must be called before anything else. It binds the table, reads host parameters for the graphic's
 * limits and movement type, and subscribes to login and logout from an AppStateWatcher. On login,
 * CreateWatches registers online variable references whose callbacks fill the table, text boxes,
 * error provider and graphic. On logout or Dispose those references are released. The list m_ovrs
 * is the state that SuspendWatches, ResumeWatches and ReleaseWatches share.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    internal class OnlineControl : UserControl
    {
        /// <summary>
        /// Raised by OnAfterLogin only after the watches exist and the online group box is shown,
        /// so subscribers can rely on both.
        /// </summary>
        public delegate void AppStateEventHandler(object sender, EventArgs e);
        public event AppStateEventHandler AfterLogin;
        /// <summary>
        /// Set only by Initialize. GetParameter, UpdateDriveType and CreateWatches dereference it,
        /// so they throw NullReferenceException if called before Initialize.
        /// </summary>
        private ISMDeviceContext m_smc;
        /// <summary>
        /// Created in Initialize and disposed in Dispose. It is null until Initialize runs, which
        /// is why Dispose checks it.
        /// </summary>
        private AppStateWatcher m_appStateWatcher;
        private bool m_bLinear;
        private bool m_bRotary;
        /// <summary>
        /// True from OnAfterLogin until OnAfterLogout; the period and software-limit callbacks drop
        /// updates while it is false.
        /// </summary>
        private bool bApplLoggedIn;
        /// <summary>
        /// Holds the references returned by OCH.CreateWatches for the current login. It is empty
        /// before the first login and after each release, and it is never null because the
        /// constructor creates it.
        /// </summary>
        private List<IOnlineVarRef> m_ovrs;
        /// <summary>
        /// When true, gbOnline stays hidden until a login and is hidden again on logout.
        /// </summary>
        private bool m_bOnlyVisibleWhenOnline;

        private IContainer components;
        private GroupBox gbOnline;
        private LinearDrive pbLinearDrive;
        private RotaryDrive pbRotaryDrive;
        private TextBox tbCommunicationState;
        private Label label10;
        private GroupBox gbErrors;
        private Label label9;
        private Label label8;
        private TextBox tbFBError;
        private TextBox tbAxisError;
        private TextBox tbAxisState;
        private Label label7;
        private DataGridView dgvMonitor;
        private ErrorProvider epAxisError;
        private TextBox tbDriveInterfaceErrorStr;
        private Label lbDriveInterfaceErrorStr;
        private TextBox tbDriveInterfaceError;
        private Label lbDriveInterfaceError;


        /// <summary>
        /// The designer controls are built first; the control does nothing online until Initialize
        /// supplies a device context.
        /// </summary>
        public OnlineControl()
        {
            InitializeComponent();
            m_smc = null;
            m_appStateWatcher = null;
            m_bLinear = false;
            m_bRotary = false;
            m_ovrs = new List<IOnlineVarRef>();
        }


        /// <summary>
        /// The monitoring table must be bound before any watch exists, because every value callback
        /// writes into rows 0 to 3 of it. The handlers are attached before the IsLoggedIn check so
        /// that neither an earlier nor a later login is missed.
        /// </summary>
        public void Initialize(ISMDeviceContext smc, bool bOnlyVisibleWhenOnline)
        {
            m_smc = smc;
            m_bOnlyVisibleWhenOnline = bOnlyVisibleWhenOnline;
            InitializeMonitoringTable();
            m_appStateWatcher = new AppStateWatcher(smc);
            m_appStateWatcher.AfterLogin += new AppStateWatcher.AppStateEventHandler(OnAfterLogin);
            m_appStateWatcher.AfterLogout += new AppStateWatcher.AppStateEventHandler(OnAfterLogout);
            if (m_bOnlyVisibleWhenOnline)
            {
                gbOnline.Visible = false;
            }
            // Offline values for the graphic come from host parameters. If a parameter is missing,
            // GetParameter returns an empty string, the parse in the setter fails, and the graphic
            // keeps its designer default of 0.0.
            RotaryPeriod = GetParameter(DeviceParameter.POSITIONPERIOD);
            LinearStartPos = GetParameter(DeviceParameter.SWLIMITNEGATIVE);
            LinearEndPos = GetParameter(DeviceParameter.SWLIMITPOSITIVE);
            // MOVEMENTTYPE "1" shows the linear graphic and "0" the rotary one. Any other text,
            // including the empty string returned when there is no connector, hides both.
            ShowLinearDrive = GetParameter(DeviceParameter.MOVEMENTTYPE).Equals("1");
            ShowRotaryDrive = GetParameter(DeviceParameter.MOVEMENTTYPE).Equals("0");
            // A login that happened before the handlers were attached raises no event, so the
            // handler is called directly to create the watches and raise AfterLogin.
            if(m_appStateWatcher.IsLoggedIn())
                OnAfterLogin(this, EventArgs.Empty);
        }


        /// <summary>
        /// Returns the parameter's value from the connector's host parameter set, or an empty
        /// string when there is no connector or no parameter with that ID.
        /// </summary>
        private string GetParameter(long ParamID)
        {
            IConnector connector = m_smc.GetConnector(false);
            if (connector != null)
            {
                IParameter parameter = connector.HostParameterSet.GetParameter(ParamID);
                if (parameter != null)
                {
                    return parameter.Value;
                }
            }

            return "";
        }

        /// <summary>
        /// Change the visible movement type according to the parameter 
        /// </summary>
        public void UpdateDriveType()
        {
            ShowLinearDrive = GetParameter(DeviceParameter.MOVEMENTTYPE).Equals("1");
            ShowRotaryDrive = GetParameter(DeviceParameter.MOVEMENTTYPE).Equals("0");
        }

        /// <summary>
        /// Set the parameter to show the linear graphic in the edit mode
        /// </summary>
        /// <param name="value">used to visible the linear graphic</param>
        public bool ShowLinearDrive
        {
            set
            {
                m_bLinear = value;
                this.pbLinearDrive.Visible = m_bLinear;
            }
        }

        /// <summary>
        /// Set the parameter to show the rotary graphic in the edit mode
        /// </summary>
        /// <param name="value">used to visible the rotary graphic</param>
        public bool ShowRotaryDrive
        {
            set
            {
                m_bRotary = value;
                this.pbRotaryDrive.Visible = m_bRotary;
            }
        }

        /// <summary>
        /// SuspendWatches, stop the refreshes of the online variables for the OnlineDialog
        /// </summary>
        public void SuspendWatches()
        {
            // Works on whatever m_ovrs holds, so before a login or after a logout it acts on an
            // empty list.
            OCH.SuspendWatches(m_ovrs);
        }


        /// <summary>
        /// ResumeWatches, start to refreshe the online variables for the OnlineDialog
        /// </summary>
        public void ResumeWatches()
        {
            OCH.ResumeWatches(m_ovrs);
        }


        /// <summary>
        /// Returns if there is a user logged in to the PLC.
        /// </summary>
        /// <returns>True if a user is logged in</returns>
        private bool IsLoggedIn()
        {
            return m_appStateWatcher.IsLoggedIn();
        }


        /// <summary>
        /// Call back from the AppStateWatcher against second thread. After Login.
        /// </summary>
        /// <param name="sender">refer to AppHandler</param>
        /// <param name="e">not used</param>
        private void OnAfterLogin(object sender, EventArgs e)
        {
            bApplLoggedIn = true;
            CreateWatches();
            if (m_bOnlyVisibleWhenOnline)
            {
                gbOnline.Visible = true;
            }
            if (AfterLogin != null)
            {
                AfterLogin(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Call back from the AppStateWatcher against second thread. After Logout.
        /// </summary>
        /// <param name="sender">refer to AppHandler</param>
        /// <param name="e">not used</param>
        private void OnAfterLogout(object sender, EventArgs e)
        {
            if (m_bOnlyVisibleWhenOnline)
            {
                gbOnline.Visible = false;
            }
            bApplLoggedIn = false;
            ReleaseWatches();
        }


        /// <summary>
        /// Build up all necessary online watches on the sub structure path.
        /// </summary>
        private void CreateWatches()
        {
            ReleaseWatches();

            List<Tuple<string, OnlineVarRefEventHandler>> vvc_
                = new List<Tuple<string, OnlineVarRefEventHandler>>();
            vvc_.Add(Tuple.Create<string, OnlineVarRefEventHandler>("fSetPosition", OnSetPosChanged));
            vvc_.Add(Tuple.Create<string, OnlineVarRefEventHandler>("fActPosition", OnActPosChanged));

            vvc_.Add(Tuple.Create<string, OnlineVarRefEventHandler>("fSetVelocity", OnSetVelChanged));
            vvc_.Add(Tuple.Create<string, OnlineVarRefEventHandler>("fActVelocity", OnActVelChanged));

            vvc_.Add(Tuple.Create<string, OnlineVarRefEventHandler>("fSetAcceleration", OnSetAccChanged));
            vvc_.Add(Tuple.Create<string, OnlineVarRefEventHandler>("fActAcceleration", OnActAccChanged));

            vvc_.Add(Tuple.Create<string, OnlineVarRefEventHandler>("fSetTorque", OnSetTorqueChanged));
            vvc_.Add(Tuple.Create<string, OnlineVarRefEventHandler>("fActTorque", OnActTorqueChanged));

            vvc_.Add(Tuple.Create<string, OnlineVarRefEventHandler>("nAxisState", OnAxisStateChanged));
            vvc_.Add(Tuple.Create<string, OnlineVarRefEventHandler>("wCommunicationState", OnComStateChanged));
            vvc_.Add(Tuple.Create<string, OnlineVarRefEventHandler>("bError", OnErrorChanged));
            vvc_.Add(Tuple.Create<string, OnlineVarRefEventHandler>("dwErrorID", OnErrorIDChanged));
            // Only element 0 of the fbeFBError array is watched, and only its wID member.
            vvc_.Add(Tuple.Create<string, OnlineVarRefEventHandler>("fbeFBError[0].wID", OnFBErrorChanged));
            vvc_.Add(Tuple.Create<string, OnlineVarRefEventHandler>("uiDriveInterfaceError", OnDriveInterfaceErrorChanged));
            vvc_.Add(Tuple.Create<string, OnlineVarRefEventHandler>("strDriveInterfaceError", OnDriveInterfaceErrorStrChanged));

            vvc_.Add(Tuple.Create<string, OnlineVarRefEventHandler>("fPositionPeriod", OnModuloValueChanged));
            vvc_.Add(Tuple.Create<string, OnlineVarRefEventHandler>("fSWLimitNegative", OnSWLimitNegativeChanged));
            vvc_.Add(Tuple.Create<string, OnlineVarRefEventHandler>("fSWLimitPositive", OnSWLimitPositiveChanged));
            // The variable names above are resolved by OCH.CreateWatches together with the axis
            // device's name.
            IDeviceObject axis = m_smc.GetDevice(false);
            if (axis != null)
            {
                m_ovrs.AddRange(OCH.CreateWatches(vvc_, m_smc, axis.MetaObject.Name));
            }
        }

        /// <summary>
        /// Release all online watches.
        /// </summary>
        private void ReleaseWatches()
        {
            // Clearing after the release leaves m_ovrs empty, so a later release, suspend or
            // resume does not see references that were already released.
            OCH.ReleaseWatches(m_ovrs);
            m_ovrs.Clear();
        }

        /// <summary>
        /// Writes a value into the bound DataTable and returns it. Rows are 0 position, 1 velocity,
        /// 2 acceleration and 3 torque; column 1 is the set value and column 2 the actual value.
        /// The unboxing cast needs Value to hold a boxed double, and any other type throws
        /// InvalidCastException. "F" formats in fixed-point with the current culture's decimal
        /// digits; with two digits, 12.3456 becomes "12.35". When the state is not Ok, the cell
        /// keeps its old text and 0.0 is returned.
        /// </summary>
        private double SetTableEntry(int iRow, int iCol, IOnlineVarRef varRef)
        {
            if (varRef.State == VarRefState.Ok)
            {
                // convert the value to 'float' format
                double dbl = (double)varRef.Value;
                ((DataTable)dgvMonitor.DataSource).Rows[iRow][iCol] = dbl.ToString("F");
                return dbl;
            }

            return 0.0;
        }


        #region callbacks for Online Watches
        /// <summary>
        /// Set value changed, show actual whole number in table.
        /// </summary>
        private void OnSetPosChanged(IOnlineVarRef varRef)
        {
            SetTableEntry(0, 1, varRef);
        }

        /// <summary>
        /// Actual value changed, show whole number in table.
        /// </summary>
        private void OnActPosChanged(IOnlineVarRef varRef)
        {
            // Both graphics get the actual position whichever one is visible. A reference that is
            // not Ok yields 0.0 here, so the graphics move to zero while the table keeps its last
            // text.
            double dbl = SetTableEntry(0, 2, varRef);
            this.pbRotaryDrive.Position = dbl;
            this.pbLinearDrive.Position = dbl;
        }

        /// <summary>
        /// Set value changed, show actual velocity in table.
        /// </summary>
        private void OnSetVelChanged(IOnlineVarRef varRef)
        {
            SetTableEntry(1, 1, varRef);
        }

        /// <summary>
        /// Actual value changed, show velocity in table.
        /// </summary>
        private void OnActVelChanged(IOnlineVarRef varRef)
        {
            SetTableEntry(1, 2, varRef);
        }

        /// <summary>
        /// Set value changed, show actual acceleration in table.
        /// </summary>
        private void OnSetAccChanged(IOnlineVarRef varRef)
        {
            SetTableEntry(2, 1, varRef);
        }

        /// <summary>
        /// Actual value changed, show acceleration in table.
        /// </summary>
        private void OnActAccChanged(IOnlineVarRef varRef)
        {
            SetTableEntry(2, 2, varRef);
        }

        /// <summary>
        /// Set value changed, show actual torque in table.
        /// </summary>
        private void OnSetTorqueChanged(IOnlineVarRef varRef)
        {
            SetTableEntry(3, 1, varRef);
        }

        /// <summary>
        /// Actual value changed, show torque in table.
        /// </summary>
        private void OnActTorqueChanged(IOnlineVarRef varRef)
        {
            SetTableEntry(3, 2, varRef);
        }

        /// <summary>
        /// Axis State changed, show state in text box.
        /// </summary>
        private void OnAxisStateChanged(IOnlineVarRef varRef)
        {
            tbAxisState.Text = OCH.StateFilter(OCH.TranslateAxisState)(varRef);
        }

        /// <summary>
        /// Communication State changed, show state in text box.
        /// </summary>
        private void OnComStateChanged(IOnlineVarRef varRef)
        {
            tbCommunicationState.Text = OCH.StateFilter(OCH.TranslateCommunicationState)(varRef);
        }

        /// <summary>
        /// Error State changed, update the error provider of the error text box.
        /// </summary>
        private void OnErrorChanged(IOnlineVarRef varRef)
        {
            if (varRef.State == VarRefState.Ok)
            {
                if ((bool)varRef.Value)
                {
                    epAxisError.SetError(tbAxisError, "");
                }
                else
                {
                    epAxisError.SetError(tbAxisError, null);
                }
            }
        }
        
        /// <summary>
        /// Error State changed, show state in text box.
        /// </summary>
        private void OnErrorIDChanged(IOnlineVarRef varRef)
        {
            tbAxisError.Text = OCH.StateFilter(OCH.VarRefValToStrAndHex)(varRef);
        }

        /// <summary>
        /// Error State changed, show state in text box.
        /// </summary>
        private void OnFBErrorChanged(IOnlineVarRef varRef)
        {
            tbFBError.Text = OCH.StateFilter(OCH.VarRefValToStr)(varRef);
        }

        /// <summary>
        /// Error DriveInterface State changed, show state in text box.
        /// </summary>
        private void OnDriveInterfaceErrorChanged(IOnlineVarRef varRef)
        {
            this.tbDriveInterfaceError.Text = OCH.StateFilter(OCH.VarRefValToStr)(varRef);
        }

        /// <summary>
        /// Error DriveInterface State changed, show state in text box.
        /// </summary>
        private void OnDriveInterfaceErrorStrChanged(IOnlineVarRef varRef)
        {
            this.tbDriveInterfaceErrorStr.Text = OCH.StateFilter(OCH.VarRefValToStr)(varRef);
        }

        /// <summary>
        /// The value's ToString text is parsed again by RotaryPeriodAfterStart, so a value that
        /// fails that parse leaves the graphic's login period unchanged.
        /// </summary>
        private void OnModuloValueChanged(IOnlineVarRef varRef)
        {
            if (varRef.State == VarRefState.Ok && bApplLoggedIn)
            {
                RotaryPeriodAfterStart = varRef.Value.ToString();
            }
        }

        /// <summary>
        /// Feeds LinearStartPosAfterStart under the same Ok and logged-in conditions as the period
        /// callback.
        /// </summary>
        private void OnSWLimitNegativeChanged(IOnlineVarRef varRef)
        {
            if (varRef.State == VarRefState.Ok && bApplLoggedIn)
            {
                LinearStartPosAfterStart = varRef.Value.ToString();
            }
        }

        /// <summary>
        /// Feeds LinearEndPosAfterStart under the same conditions.
        /// </summary>
        private void OnSWLimitPositiveChanged(IOnlineVarRef varRef)
        {
            if (varRef.State == VarRefState.Ok && bApplLoggedIn)
            {
                LinearEndPosAfterStart = varRef.Value.ToString();
            }
        }

        #endregion

        /// <summary>
        /// Create an new data set with all necessary columns and rows.
        /// Bind the data set to the table in the dialog.
        /// </summary>
        private void InitializeMonitoringTable()
        {
            // Builds three string columns (label, set value, actual value) and four rows in the
            // fixed order whose indices the watch callbacks use. The Strings names fill column 0
            // only; the value cells stay empty until a callback writes them.
            DataTable antrieb = new DataTable("monitor");
            DataColumn column = new DataColumn(Strings.Variable, typeof(System.String));
            antrieb.Columns.Add(column);
            column = new DataColumn(Strings.SetValue, typeof(System.String));
            antrieb.Columns.Add(column);
            column = new DataColumn(Strings.ActValue, typeof(System.String));
            antrieb.Columns.Add(column);

            DataRow row = antrieb.NewRow();
            row[0] = Strings.Position;
            antrieb.Rows.Add(row);
            row = antrieb.NewRow();
            row[0] = Strings.Velocity;
            antrieb.Rows.Add(row);
            row = antrieb.NewRow();
            row[0] = Strings.Acceleration;
            antrieb.Rows.Add(row);
            row = antrieb.NewRow();
            row[0] = Strings.Torque;
            antrieb.Rows.Add(row);

            dgvMonitor.DataSource = antrieb;
            // The grid's columns exist only after DataSource is assigned, so right alignment of
            // the set and actual columns has to come after binding.
            dgvMonitor.Columns[1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgvMonitor.Columns[2].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        }


        /// <summary>
        /// Write-only. General.CheckREALSetEP parses the text and reports success through bSuccess;
        /// the period is changed only on success, so empty or invalid text leaves the previous
        /// period.
        /// </summary>
        public string RotaryPeriod
        {
            set
            {
                bool bSuccess = false;
                double dModuloEnd = General.CheckREALSetEP(null, null, value, true, false, false, ref bSuccess);
                if (bSuccess)
                {
                    this.pbRotaryDrive.Period = dModuloEnd;
                }

            }
        }
        /// <summary>
        /// Marks the rotary graphic as logged in before parsing, even when the parse then fails. A
        /// parsed value goes to PeriodAfterLogin, which is separate from the offline Period.
        /// </summary>
        public string RotaryPeriodAfterStart
        {
            set
            {
                bool bSuccess = false;

                this.pbRotaryDrive.bApplLoggedIn = true;
                double dModuloEnd = General.CheckREALSetEP(null, null, value, true, false, false, ref bSuccess);
                if (bSuccess)
                {
                    this.pbRotaryDrive.PeriodAfterLogin = dModuloEnd;
                }

            }
        }
        /// <summary>
        /// Parsed with different flag arguments from the period, and applied as the offline start
        /// position only on success.
        /// </summary>
        public string LinearStartPos
        {
            set
            {
                bool bSuccess = false;

                double dLowerLimit = General.CheckREALSetEP(null, null, value, true, true, true, ref bSuccess);
                if (bSuccess)
                {
                    this.pbLinearDrive.StartPosition = dLowerLimit;
                }

            }
        }

        /// <summary>
        /// Marks the linear graphic as logged in before parsing. A parsed value goes to
        /// StartPositionAfterLogin, leaving the offline StartPosition as it was.
        /// </summary>
        public string LinearStartPosAfterStart
        {
            set
            {
                bool bSuccess = false;

                this.pbLinearDrive.bApplLoggedIn = true;
                double dLowerLimit = General.CheckREALSetEP(null, null, value, true, true, true, ref bSuccess);
                if (bSuccess)
                {
                    this.pbLinearDrive.StartPositionAfterLogin = dLowerLimit;
                }
            }
        }

        /// <summary>
        /// Offline end position; a failed parse keeps the previous value.
        /// </summary>
        public string LinearEndPos
        {
            set
            {
                bool bSuccess = false;

                double dUpperLimit = General.CheckREALSetEP(null, null, value, true, true, true, ref bSuccess);
                if (bSuccess)
                {
                    this.pbLinearDrive.EndPosition = dUpperLimit;
                }

            }
        }
        /// <summary>
        /// Marks the linear graphic as logged in, then stores a parsed value in
        /// EndPositionAfterLogin, separate from the offline EndPosition.
        /// </summary>
        public string LinearEndPosAfterStart
        {
            set
            {
                bool bSuccess = false;

                this.pbLinearDrive.bApplLoggedIn = true;
                double dLowerLimit = General.CheckREALSetEP(null, null, value, true, true, true, ref bSuccess);
                if (bSuccess)
                {
                    this.pbLinearDrive.EndPositionAfterLogin = dLowerLimit;
                }
            }
        }
        /// <summary>
        /// Watches are released before the watcher is disposed. m_ovrs always exists, so the
        /// release runs even if Initialize was never called.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseWatches();
                if (m_appStateWatcher != null)
                {
                    m_appStateWatcher.Dispose();
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sizes, positions and texts come from the resource file through ApplyResources. The grid
        /// is read-only, its edit mode allows only programmatic edits, and users cannot add, delete
        /// or resize rows. epAxisError is created with the components container, so
        /// components.Dispose in Dispose also disposes it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OnlineControl));
            DataGridViewCellStyle alternatingRowsStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeadersStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowsStyle = new DataGridViewCellStyle();
            this.gbOnline = new GroupBox();
            this.pbLinearDrive = new LinearDrive();
            this.pbRotaryDrive = new RotaryDrive();
            this.tbCommunicationState = new TextBox();
            this.label10 = new Label();
            this.gbErrors = new GroupBox();
            this.tbFBError = new TextBox();
            this.tbAxisError = new TextBox();
            this.tbDriveInterfaceErrorStr = new TextBox();
            this.lbDriveInterfaceErrorStr = new Label();
            this.tbDriveInterfaceError = new TextBox();
            this.lbDriveInterfaceError = new Label();
            this.label9 = new Label();
            this.label8 = new Label();
            this.tbAxisState = new TextBox();
            this.label7 = new Label();
            this.dgvMonitor = new DataGridView();
            this.epAxisError = new ErrorProvider(this.components);
            this.gbOnline.SuspendLayout();
            ((ISupportInitialize)(this.pbLinearDrive)).BeginInit();
            ((ISupportInitialize)(this.pbRotaryDrive)).BeginInit();
            this.gbErrors.SuspendLayout();
            ((ISupportInitialize)(this.dgvMonitor)).BeginInit();
            ((ISupportInitialize)(this.epAxisError)).BeginInit();
            this.SuspendLayout();
            // 
            // gbOnline
            // 
            this.gbOnline.Controls.Add(this.pbLinearDrive);
            this.gbOnline.Controls.Add(this.pbRotaryDrive);
            this.gbOnline.Controls.Add(this.tbCommunicationState);
            this.gbOnline.Controls.Add(this.label10);
            this.gbOnline.Controls.Add(this.gbErrors);
            this.gbOnline.Controls.Add(this.tbAxisState);
            this.gbOnline.Controls.Add(this.label7);
            this.gbOnline.Controls.Add(this.dgvMonitor);
            resources.ApplyResources(this.gbOnline, "gbOnline");
            this.gbOnline.Name = "gbOnline";
            this.gbOnline.TabStop = false;
            // 
            // pbLinearDrive
            // 
            this.pbLinearDrive.EndPosition = 0.0;
            resources.ApplyResources(this.pbLinearDrive, "pbLinearDrive");
            this.pbLinearDrive.Name = "pbLinearDrive";
            this.pbLinearDrive.Position = 0.0;
            this.pbLinearDrive.StartPosition = 0.0;
            this.pbLinearDrive.TabStop = false;
            // 
            // pbRotaryDrive
            // 
            resources.ApplyResources(this.pbRotaryDrive, "pbRotaryDrive");
            this.pbRotaryDrive.Name = "pbRotaryDrive";
            this.pbRotaryDrive.Period = 0.0;
            this.pbRotaryDrive.Position = 0.0;
            this.pbRotaryDrive.TabStop = false;
            // 
            // tbCommunicationState
            // 
            resources.ApplyResources(this.tbCommunicationState, "tbCommunicationState");
            this.tbCommunicationState.Name = "tbCommunicationState";
            this.tbCommunicationState.ReadOnly = true;
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // gbErrors
            // 
            resources.ApplyResources(this.gbErrors, "gbErrors");
            this.gbErrors.Controls.Add(this.tbFBError);
            this.gbErrors.Controls.Add(this.tbAxisError);
            this.gbErrors.Controls.Add(this.tbDriveInterfaceErrorStr);
            this.gbErrors.Controls.Add(this.lbDriveInterfaceErrorStr);
            this.gbErrors.Controls.Add(this.tbDriveInterfaceError);
            this.gbErrors.Controls.Add(this.lbDriveInterfaceError);
            this.gbErrors.Controls.Add(this.label9);
            this.gbErrors.Controls.Add(this.label8);
            this.gbErrors.Name = "gbErrors";
            this.gbErrors.TabStop = false;
            // 
            // tbFBError
            // 
            resources.ApplyResources(this.tbFBError, "tbFBError");
            this.tbFBError.Name = "tbFBError";
            this.tbFBError.ReadOnly = true;
            // 
            // tbAxisError
            // 
            resources.ApplyResources(this.tbAxisError, "tbAxisError");
            this.tbAxisError.Name = "tbAxisError";
            this.tbAxisError.ReadOnly = true;
            // 
            // tbDriveInterfaceErrorStr
            // 
            resources.ApplyResources(this.tbDriveInterfaceErrorStr, "tbDriveInterfaceErrorStr");
            this.tbDriveInterfaceErrorStr.Name = "tbDriveInterfaceErrorStr";
            this.tbDriveInterfaceErrorStr.ReadOnly = true;
            // 
            // lbDriveInterfaceErrorStr
            // 
            resources.ApplyResources(this.lbDriveInterfaceErrorStr, "lbDriveInterfaceErrorStr");
            this.lbDriveInterfaceErrorStr.Name = "lbDriveInterfaceErrorStr";
            // 
            // tbDriveInterfaceError
            // 
            resources.ApplyResources(this.tbDriveInterfaceError, "tbDriveInterfaceError");
            this.tbDriveInterfaceError.Name = "tbDriveInterfaceError";
            this.tbDriveInterfaceError.ReadOnly = true;
            // 
            // lbDriveInterfaceError
            // 
            resources.ApplyResources(this.lbDriveInterfaceError, "lbDriveInterfaceError");
            this.lbDriveInterfaceError.Name = "lbDriveInterfaceError";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // tbAxisState
            // 
            resources.ApplyResources(this.tbAxisState, "tbAxisState");
            this.tbAxisState.Name = "tbAxisState";
            this.tbAxisState.ReadOnly = true;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // dgvMonitor
            // 
            this.dgvMonitor.AllowUserToAddRows = false;
            this.dgvMonitor.AllowUserToDeleteRows = false;
            this.dgvMonitor.AllowUserToResizeColumns = false;
            this.dgvMonitor.AllowUserToResizeRows = false;
            alternatingRowsStyle.BackColor = SystemColors.Window;
            alternatingRowsStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            alternatingRowsStyle.ForeColor = SystemColors.WindowText;
            alternatingRowsStyle.SelectionBackColor = SystemColors.Highlight;
            alternatingRowsStyle.SelectionForeColor = SystemColors.HighlightText;
            this.dgvMonitor.AlternatingRowsDefaultCellStyle = alternatingRowsStyle;
            this.dgvMonitor.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgvMonitor.BackgroundColor = SystemColors.Control;
            this.dgvMonitor.BorderStyle = BorderStyle.Fixed3D;
            this.dgvMonitor.CausesValidation = false;
            this.dgvMonitor.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            this.dgvMonitor.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvMonitor.EditMode = DataGridViewEditMode.EditProgrammatically;
            resources.ApplyResources(this.dgvMonitor, "dgvMonitor");
            this.dgvMonitor.GridColor = SystemColors.Window;
            this.dgvMonitor.MultiSelect = false;
            this.dgvMonitor.Name = "dgvMonitor";
            this.dgvMonitor.ReadOnly = true;
            rowHeadersStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeadersStyle.BackColor = SystemColors.Window;
            rowHeadersStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            rowHeadersStyle.ForeColor = SystemColors.WindowText;
            rowHeadersStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeadersStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeadersStyle.WrapMode = DataGridViewTriState.True;
            this.dgvMonitor.RowHeadersDefaultCellStyle = rowHeadersStyle;
            this.dgvMonitor.RowHeadersVisible = false;
            rowsStyle.BackColor = SystemColors.Window;
            rowsStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            rowsStyle.ForeColor = SystemColors.WindowText;
            rowsStyle.SelectionBackColor = SystemColors.Highlight;
            rowsStyle.SelectionForeColor = SystemColors.HighlightText;
            this.dgvMonitor.RowsDefaultCellStyle = rowsStyle;
            this.dgvMonitor.RowTemplate.DefaultCellStyle.BackColor = SystemColors.Control;
            this.dgvMonitor.RowTemplate.DefaultCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.dgvMonitor.RowTemplate.DefaultCellStyle.ForeColor = SystemColors.WindowText;
            this.dgvMonitor.RowTemplate.DefaultCellStyle.SelectionBackColor = SystemColors.Highlight;
            this.dgvMonitor.RowTemplate.DefaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
            this.dgvMonitor.RowTemplate.Height = 18;
            this.dgvMonitor.RowTemplate.Resizable = DataGridViewTriState.False;
            this.dgvMonitor.TabStop = false;
            // 
            // epAxisError
            // 
            this.epAxisError.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.epAxisError.ContainerControl = this;
            // 
            // OnlineControl
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.gbOnline);
            this.Name = "OnlineControl";
            resources.ApplyResources(this, "$this");
            this.gbOnline.ResumeLayout(false);
            this.gbOnline.PerformLayout();
            ((ISupportInitialize)(this.pbLinearDrive)).EndInit();
            ((ISupportInitialize)(this.pbRotaryDrive)).EndInit();
            this.gbErrors.ResumeLayout(false);
            this.gbErrors.PerformLayout();
            ((ISupportInitialize)(this.dgvMonitor)).EndInit();
            ((ISupportInitialize)(this.epAxisError)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
