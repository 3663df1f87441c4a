/*
 * Drives an online commissioning panel for one motion device: power, error reset, homing, inching
 * and single-parameter read/write. The controls are shown only when the login sees a hidden
 * configuration application and a compiler version of at least 3.5.4.0. Clicks and validated text
 * boxes write variables under the device's instance path through OCH.WriteValue. Watches built in
 * CreateWatches call handlers that copy monitored values into the boolean fields and text boxes,
 * then redraw icons through UpdateButtonIcons. Command flags stay set from the click until a
 * matching Done/Error watch reads true, and that handler writes Execute back to false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	/// <summary>
	/// Implements ISMEditorPage; the attribute links the page to its help topic.
	/// </summary>
	[AssociatedOnlineHelpTopicAttribute("elrevia_softmotion.chm::/_sm_edt_drive_commisioning.htm")]
    internal class CommissioningPage : UserControl, ISMEditorPage
		{
        #region private
        /// <summary>
        /// Device context that supplies the application guid, the device for the instance path and
        /// the connector for the host parameters used throughout.
        /// </summary>
        private ISMDeviceContext    m_smc;
		/// <summary>
		/// Raises AfterLogin/AfterLogout, which drive OnAfterLogin and OnAfterLogout.
		/// </summary>
		private AppStateWatcher		m_appStateWatcher;
		/// <summary>
		/// Starts true, so no watches run until the IsHidden setter shows the page.
		/// </summary>
		private bool			    m_bIsHidden;
		/// <summary>
		/// Last value written to mcp.bRegulatorOn, toggled per click and reset on logout; the
		/// actual state comes separately from m_bPowerStatus.
		/// </summary>
		private bool				m_bPowerCommand;
		private bool				m_bPowerStatus;

		/// <summary>
		/// Set on click and cleared when mch.Done, mch.Error or mch.CommandAborted reads true;
		/// drives the bHome image.
		/// </summary>
		private bool				m_bHomeCommand;
		private bool				m_bHomeBusy;

		/// <summary>
		/// Set on click and cleared when mcr.Done or mcr.Error reads true.
		/// </summary>
		private bool				m_bResetCommand;
		private bool				m_bError;

		/// <summary>
		/// True only while the mouse button is held on the matching inch button.
		/// </summary>
		private bool				m_bInchNeg;
		private bool				m_bInchPos;

		/// <summary>
		/// True while this code fills text boxes itself, so Validating handlers and
		/// ActivateParameterInput skip writing those values back.
		/// </summary>
		private bool				m_xUpdateTextFields;
		/// <summary>
		/// True from a write click until OnWriteDone sees mcwp.Done or mcwp.Error; blocks a second
		/// write click and makes OnWriteDone ignore callbacks outside that window.
		/// </summary>
		private bool				m_bWriteCommand;

		/// <summary>
		/// Static, so one Yes to the power warning stops the prompt for every instance of this page
		/// in the process.
		/// </summary>
		static bool					s_xWarningAcknowledged;
		/// <summary>
		/// Watches owned by this page; empty means none exist, which CreateWatches,
		/// UpdateWatchState and ReleaseWatches all test.
		/// </summary>
		private List<IOnlineVarRef>	m_ovrs;

		private System.ComponentModel.IContainer components;
		private GroupBox gbControl;
		private Button bPower;
		private PictureBox pbPowerStatusOff;
		private PictureBox pbPowerStatusOn;
		private ImageList ilPower;
		private GroupBox gbError;
		private PictureBox pbError;
		private PictureBox pbErrorFree;
		private Button bReset;
		private ImageList ilReset;
		private GroupBox gbHoming;
		private PictureBox pbHomeOn;
		private PictureBox pbHomeOff;
		private Button bHome;
		private ImageList ilHome;
		private GroupBox gbInch;
		private Label label5;
		private Label label4;
		private Label label3;
		private Label label2;
		private Label label1;
		private TextBox tbJerk;
		private TextBox tbDeceleration;
		private TextBox tbAcceleration;
		private TextBox tbVelocity;
		private TextBox tbDistance;
		private Button bInchPos;
		private Button bInchNeg;
		private Label lbConfigMode;
		private GroupBox gbRead;
		private Label label9;
		private Label label10;
		private Label label11;
		private TextBox tbPreparedValue;
		private TextBox tbValue;
		private TextBox tbParameter;
		private Button btWrite;
		private ImageList ilRight;
		private ImageList ilLeft;
		private OnlineControl oc;
		private Label lbCompilerVersion;
		#endregion

		#region ctors

		/// <summary>
		/// InitializeComponent must run first because the rest of the constructor touches the
		/// controls.
		/// </summary>
		public CommissioningPage( ISMDeviceContext smc )
		{
			InitializeComponent();

			this.m_smc = smc;
			this.m_ovrs = new List<IOnlineVarRef>();
			this.m_bIsHidden = true;

			// Done before login handling because OnAfterLogin calls oc.UpdateDriveType.
			this.oc.Initialize( smc, true );

			this.m_appStateWatcher = new AppStateWatcher( smc );
			this.m_appStateWatcher.AfterLogin += new AppStateWatcher.AppStateEventHandler(this.OnAfterLogin);
			this.m_appStateWatcher.AfterLogout += new AppStateWatcher.AppStateEventHandler(this.OnAfterLogout);

			// The AfterLogin event will not fire for a login that already happened, so the handler
			// is called directly here.
			if( m_appStateWatcher.IsLoggedIn() )
				OnAfterLogin( this, EventArgs.Empty );
			else
            {
				// Offline: hide every group and show only the configuration-mode label.
				SetVisibility(false);
                lbConfigMode.Visible = true;
                lbCompilerVersion.Visible = false;
            }
		}

		#endregion

		#region Page interface
        
		/// <summary>
		/// Always reports complete; ReadParams is empty because values are loaded in OnAfterLogin.
		/// </summary>
		public bool AllNeededParamsPresent() { return true; }

		public void ReadParams() { }

        /// <summary>
        /// Copies the stored host parameter text into the box, then writes it to the online
        /// variable through CheckAndWriteLREALValue with null args, so invalid text is silently
        /// skipped. Example: a stored "12.5" shows 12.5 and writes 12.5 to smci.Distance;
        /// StoreSettingInParameter then finds the value unchanged. A null connector or a missing
        /// parameter throws here and is swallowed, and the box keeps its old text.
        /// </summary>
        private void ReadAndWriteParam(string stVar, TextBox tb, uint Param)
        {
            IConnector con = this.m_smc.GetConnector(false);
            try
            {
                IParameter Par = (IParameter)con.HostParameterSet.GetParameter(Param);
                tb.Text = Par.Value;
                CheckAndWriteLREALValue(stVar, tb, Param, null);
            }
            catch { }
        }

        /// <summary>
        /// Watches are released on every call, whatever the value of disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			ReleaseWatches();
			if(disposing)
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region IEditorPage
		/// <summary>
		/// Empty because login and logout are handled through m_appStateWatcher.
		/// </summary>
		public void BeforeLogin() { }
		public void AfterLogin() { }
		public void BeforeLogout() { }
		#endregion

		#region IVisibleEditor
		public Control Control { get { return this; } }
		public System.Drawing.Icon Icon { get { return null; } }
		public string PageName { get { return Strings.CommissioningPageName; } }

        /// <summary>
        /// Fixed identifier string for this page.
        /// </summary>
        public string PageIdentifier { get { return "SM_Commissioning"; } }
		#endregion

		#endregion

		/// <summary>
		/// Builds the layout from resources and wires the events: Click on the power, reset, home
		/// and write buttons, MouseDown/MouseUp on the inch buttons, Validating on the inch and
		/// parameter boxes, and KeyDown on tbParameter. Each image list holds the off image at
		/// index 0 and the on image at index 1, matching UpdateButtonIcons.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommissioningPage));
			this.gbControl = new GroupBox();
			this.pbPowerStatusOn = new PictureBox();
			this.pbPowerStatusOff = new PictureBox();
			this.bPower = new Button();
			this.ilPower = new ImageList(this.components);
			this.gbError = new GroupBox();
			this.pbError = new PictureBox();
			this.pbErrorFree = new PictureBox();
			this.bReset = new Button();
			this.ilReset = new ImageList(this.components);
			this.gbHoming = new GroupBox();
			this.pbHomeOn = new PictureBox();
			this.pbHomeOff = new PictureBox();
			this.bHome = new Button();
			this.ilHome = new ImageList(this.components);
			this.gbInch = new GroupBox();
			this.label5 = new Label();
			this.label4 = new Label();
			this.label3 = new Label();
			this.label2 = new Label();
			this.label1 = new Label();
			this.tbJerk = new TextBox();
			this.tbDeceleration = new TextBox();
			this.tbAcceleration = new TextBox();
			this.tbVelocity = new TextBox();
			this.tbDistance = new TextBox();
			this.bInchPos = new Button();
			this.ilRight = new ImageList(this.components);
			this.bInchNeg = new Button();
			this.ilLeft = new ImageList(this.components);
			this.lbConfigMode = new Label();
			this.gbRead = new GroupBox();
			this.label9 = new Label();
			this.label10 = new Label();
			this.label11 = new Label();
			this.tbPreparedValue = new TextBox();
			this.tbValue = new TextBox();
			this.tbParameter = new TextBox();
			this.btWrite = new Button();
			this.oc = new OnlineControl();
			this.lbCompilerVersion = new Label();
			this.gbControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbPowerStatusOn)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbPowerStatusOff)).BeginInit();
			this.gbError.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbError)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbErrorFree)).BeginInit();
			this.gbHoming.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbHomeOn)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbHomeOff)).BeginInit();
			this.gbInch.SuspendLayout();
			this.gbRead.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbControl
			// 
			this.gbControl.Controls.Add(this.pbPowerStatusOn);
			this.gbControl.Controls.Add(this.pbPowerStatusOff);
			this.gbControl.Controls.Add(this.bPower);
			resources.ApplyResources(this.gbControl, "gbControl");
			this.gbControl.Name = "gbControl";
			this.gbControl.TabStop = false;
			// 
			// pbPowerStatusOn
			// 
			resources.ApplyResources(this.pbPowerStatusOn, "pbPowerStatusOn");
			this.pbPowerStatusOn.Name = "pbPowerStatusOn";
			this.pbPowerStatusOn.TabStop = false;
			// 
			// pbPowerStatusOff
			// 
			resources.ApplyResources(this.pbPowerStatusOff, "pbPowerStatusOff");
			this.pbPowerStatusOff.Name = "pbPowerStatusOff";
			this.pbPowerStatusOff.TabStop = false;
			// 
			// bPower
			// 
			resources.ApplyResources(this.bPower, "bPower");
			this.bPower.ImageList = this.ilPower;
			this.bPower.Name = "bPower";
			this.bPower.UseVisualStyleBackColor = true;
			this.bPower.Click += new EventHandler(this.bPower_Click);
			// 
			// ilPower
			// 
			this.ilPower.ImageStream = ((ImageListStreamer)(resources.GetObject("ilPower.ImageStream")));
			this.ilPower.TransparentColor = Color.White;
			this.ilPower.Images.SetKeyName(0, "Element-Switch-PowerSwitch-Red-Off.bmp");
			this.ilPower.Images.SetKeyName(1, "Element-Switch-PowerSwitch-Red-On.bmp");
			// 
			// gbError
			// 
			this.gbError.Controls.Add(this.pbError);
			this.gbError.Controls.Add(this.pbErrorFree);
			this.gbError.Controls.Add(this.bReset);
			resources.ApplyResources(this.gbError, "gbError");
			this.gbError.Name = "gbError";
			this.gbError.TabStop = false;
			// 
			// pbError
			// 
			resources.ApplyResources(this.pbError, "pbError");
			this.pbError.Name = "pbError";
			this.pbError.TabStop = false;
			// 
			// pbErrorFree
			// 
			resources.ApplyResources(this.pbErrorFree, "pbErrorFree");
			this.pbErrorFree.Name = "pbErrorFree";
			this.pbErrorFree.TabStop = false;
			// 
			// bReset
			// 
			resources.ApplyResources(this.bReset, "bReset");
			this.bReset.ImageList = this.ilReset;
			this.bReset.Name = "bReset";
			this.bReset.UseVisualStyleBackColor = true;
			this.bReset.Click += new EventHandler(this.bReset_Click);
			// 
			// ilReset
			// 
			this.ilReset.ImageStream = ((ImageListStreamer)(resources.GetObject("ilReset.ImageStream")));
			this.ilReset.TransparentColor = Color.White;
			this.ilReset.Images.SetKeyName(0, "Element-Switch-PushSwitch-Blue-Off.bmp");
			this.ilReset.Images.SetKeyName(1, "Element-Switch-PushSwitch-Blue-On.bmp");
			// 
			// gbHoming
			// 
			this.gbHoming.Controls.Add(this.pbHomeOn);
			this.gbHoming.Controls.Add(this.pbHomeOff);
			this.gbHoming.Controls.Add(this.bHome);
			resources.ApplyResources(this.gbHoming, "gbHoming");
			this.gbHoming.Name = "gbHoming";
			this.gbHoming.TabStop = false;
			// 
			// pbHomeOn
			// 
			resources.ApplyResources(this.pbHomeOn, "pbHomeOn");
			this.pbHomeOn.Name = "pbHomeOn";
			this.pbHomeOn.TabStop = false;
			// 
			// pbHomeOff
			// 
			resources.ApplyResources(this.pbHomeOff, "pbHomeOff");
			this.pbHomeOff.Name = "pbHomeOff";
			this.pbHomeOff.TabStop = false;
			// 
			// bHome
			// 
			resources.ApplyResources(this.bHome, "bHome");
			this.bHome.ImageList = this.ilHome;
			this.bHome.Name = "bHome";
			this.bHome.UseVisualStyleBackColor = true;
			this.bHome.Click += new EventHandler(this.bHome_Click);
			// 
			// ilHome
			// 
			this.ilHome.ImageStream = ((ImageListStreamer)(resources.GetObject("ilHome.ImageStream")));
			this.ilHome.TransparentColor = Color.White;
			this.ilHome.Images.SetKeyName(0, "Element-Switch-PushSwitch-Blue-Off.bmp");
			this.ilHome.Images.SetKeyName(1, "Element-Switch-PushSwitch-Blue-On.bmp");
			// 
			// gbInch
			// 
			this.gbInch.Controls.Add(this.label5);
			this.gbInch.Controls.Add(this.label4);
			this.gbInch.Controls.Add(this.label3);
			this.gbInch.Controls.Add(this.label2);
			this.gbInch.Controls.Add(this.label1);
			this.gbInch.Controls.Add(this.tbJerk);
			this.gbInch.Controls.Add(this.tbDeceleration);
			this.gbInch.Controls.Add(this.tbAcceleration);
			this.gbInch.Controls.Add(this.tbVelocity);
			this.gbInch.Controls.Add(this.tbDistance);
			this.gbInch.Controls.Add(this.bInchPos);
			this.gbInch.Controls.Add(this.bInchNeg);
			resources.ApplyResources(this.gbInch, "gbInch");
			this.gbInch.Name = "gbInch";
			this.gbInch.TabStop = false;
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// tbJerk
			// 
			resources.ApplyResources(this.tbJerk, "tbJerk");
			this.tbJerk.Name = "tbJerk";
			this.tbJerk.Validating += new System.ComponentModel.CancelEventHandler(this.tbJerk_Validating);
			// 
			// tbDeceleration
			// 
			resources.ApplyResources(this.tbDeceleration, "tbDeceleration");
			this.tbDeceleration.Name = "tbDeceleration";
			this.tbDeceleration.Validating += new System.ComponentModel.CancelEventHandler(this.tbDeceleration_Validating);
			// 
			// tbAcceleration
			// 
			resources.ApplyResources(this.tbAcceleration, "tbAcceleration");
			this.tbAcceleration.Name = "tbAcceleration";
			this.tbAcceleration.Validating += new System.ComponentModel.CancelEventHandler(this.tbAcceleration_Validating);
			// 
			// tbVelocity
			// 
			resources.ApplyResources(this.tbVelocity, "tbVelocity");
			this.tbVelocity.Name = "tbVelocity";
			this.tbVelocity.Validating += new System.ComponentModel.CancelEventHandler(this.tbVelocity_Validating);
			// 
			// tbDistance
			// 
			resources.ApplyResources(this.tbDistance, "tbDistance");
			this.tbDistance.Name = "tbDistance";
			this.tbDistance.Validating += new System.ComponentModel.CancelEventHandler(this.tbDistance_Validating);
			// 
			// bInchPos
			// 
			resources.ApplyResources(this.bInchPos, "bInchPos");
			this.bInchPos.ImageList = this.ilRight;
			this.bInchPos.Name = "bInchPos";
			this.bInchPos.UseVisualStyleBackColor = true;
			this.bInchPos.MouseDown += new MouseEventHandler(this.bInchPos_Down);
			this.bInchPos.MouseUp += new MouseEventHandler(this.bInchPos_Up);
			// 
			// ilRight
			// 
			this.ilRight.ImageStream = ((ImageListStreamer)(resources.GetObject("ilRight.ImageStream")));
			this.ilRight.TransparentColor = Color.White;
			this.ilRight.Images.SetKeyName(0, "Element-Switch-PushSwitch-Blue-Off-Right.bmp");
			this.ilRight.Images.SetKeyName(1, "Element-Switch-PushSwitch-Blue-Right.bmp");
			// 
			// bInchNeg
			// 
			resources.ApplyResources(this.bInchNeg, "bInchNeg");
			this.bInchNeg.ImageList = this.ilLeft;
			this.bInchNeg.Name = "bInchNeg";
			this.bInchNeg.UseVisualStyleBackColor = true;
			this.bInchNeg.MouseDown += new MouseEventHandler(this.bInchNeg_Down);
			this.bInchNeg.MouseUp += new MouseEventHandler(this.bInchNeg_Up);
			// 
			// ilLeft
			// 
			this.ilLeft.ImageStream = ((ImageListStreamer)(resources.GetObject("ilLeft.ImageStream")));
			this.ilLeft.TransparentColor = Color.White;
			this.ilLeft.Images.SetKeyName(0, "Element-Switch-PushSwitch-Blue-Off-Left.bmp");
			this.ilLeft.Images.SetKeyName(1, "Element-Switch-PushSwitch-Blue-Left.bmp");
			// 
			// lbConfigMode
			// 
			resources.ApplyResources(this.lbConfigMode, "lbConfigMode");
			this.lbConfigMode.Name = "lbConfigMode";
			// 
			// gbRead
			// 
			this.gbRead.Controls.Add(this.label9);
			this.gbRead.Controls.Add(this.label10);
			this.gbRead.Controls.Add(this.label11);
			this.gbRead.Controls.Add(this.tbPreparedValue);
			this.gbRead.Controls.Add(this.tbValue);
			this.gbRead.Controls.Add(this.tbParameter);
			this.gbRead.Controls.Add(this.btWrite);
			resources.ApplyResources(this.gbRead, "gbRead");
			this.gbRead.Name = "gbRead";
			this.gbRead.TabStop = false;
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// tbPreparedValue
			// 
			resources.ApplyResources(this.tbPreparedValue, "tbPreparedValue");
			this.tbPreparedValue.Name = "tbPreparedValue";
			// 
			// tbValue
			// 
			resources.ApplyResources(this.tbValue, "tbValue");
			this.tbValue.Name = "tbValue";
			// 
			// tbParameter
			// 
			resources.ApplyResources(this.tbParameter, "tbParameter");
			this.tbParameter.Name = "tbParameter";
			this.tbParameter.KeyDown += new KeyEventHandler(this.tbParameter_KeyDown);
			this.tbParameter.Validating += new System.ComponentModel.CancelEventHandler(this.tbParameter_Validating);
			// 
			// btWrite
			// 
			resources.ApplyResources(this.btWrite, "btWrite");
			this.btWrite.Name = "btWrite";
			this.btWrite.UseVisualStyleBackColor = true;
			this.btWrite.Click += new EventHandler(this.btWrite_Click);
			// 
			// oc
			// 
			resources.ApplyResources(this.oc, "oc");
			this.oc.Name = "oc";
			// 
			// lbCompilerVersion
			// 
			resources.ApplyResources(this.lbCompilerVersion, "lbCompilerVersion");
			this.lbCompilerVersion.Name = "lbCompilerVersion";
			// 
			// CommissioningPage
			// 
			this.Controls.Add(this.lbCompilerVersion);
			this.Controls.Add(this.gbRead);
			this.Controls.Add(this.lbConfigMode);
			this.Controls.Add(this.gbInch);
			this.Controls.Add(this.gbHoming);
			this.Controls.Add(this.gbError);
			this.Controls.Add(this.gbControl);
			this.Controls.Add(this.oc);
			this.Name = "CommissioningPage";
			resources.ApplyResources(this, "$this");
			this.gbControl.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbPowerStatusOn)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbPowerStatusOff)).EndInit();
			this.gbError.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbError)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbErrorFree)).EndInit();
			this.gbHoming.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbHomeOn)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbHomeOff)).EndInit();
			this.gbInch.ResumeLayout(false);
			this.gbInch.PerformLayout();
			this.gbRead.ResumeLayout(false);
			this.gbRead.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#region private implementations

        /// <summary>
        /// The setter always calls UpdateWatchState, even if the value is unchanged.
        /// </summary>
        public bool IsHidden
		{
			get { return this.m_bIsHidden; }
			set	
			{ 
				this.m_bIsHidden = value;
				UpdateWatchState(this.m_bIsHidden);
			}
		}

		/// <summary>
		/// Hiding suspends the existing watches. Showing resumes them, or tries CreateWatches when
		/// none exist (for example, the first showing after a login whose CreateWatches lacked a
		/// device or guid).
		/// </summary>
		private void UpdateWatchState(bool bIsHidden)
		{
			if(bIsHidden)
			{
				if(this.m_ovrs.Count > 0) 
					OCH.SuspendWatches( this.m_ovrs );
				this.oc.SuspendWatches();
			}
			else
			{
				if(this.m_ovrs.Count > 0) 
					OCH.ResumeWatches( this.m_ovrs );
				else
					CreateWatches();
				this.oc.ResumeWatches();
			}
		}

		/// <summary>
		/// Buttons show image index 1 while their command flag is set. Each status picture pair is
		/// switched so that only one of the two is visible.
		/// </summary>
		private void UpdateButtonIcons()
		{
			bPower.ImageIndex = this.m_bPowerCommand ? 1 : 0;
			pbPowerStatusOff.Visible = !this.m_bPowerStatus;
			pbPowerStatusOn.Visible = this.m_bPowerStatus;

			bReset.ImageIndex = this.m_bResetCommand ? 1 : 0;
			pbErrorFree.Visible = !this.m_bError;
			pbError.Visible = this.m_bError;

			bHome.ImageIndex = this.m_bHomeCommand ? 1 : 0;
			pbHomeOff.Visible = !this.m_bHomeBusy;
			pbHomeOn.Visible = this.m_bHomeBusy;

			bInchNeg.ImageIndex = this.m_bInchNeg ? 1 : 0;
			bInchPos.ImageIndex = this.m_bInchPos ? 1 : 0;
		}

		private bool IsLoggedIn()
		{
			return this.m_appStateWatcher.IsLoggedIn();
		}

		private void OnAfterLogin(object sender, EventArgs e)
		{
		    Guid appGuid = this.m_smc.GetAppGuid();
            oc.UpdateDriveType();

            // If the hidden configuration application doesn't exist, 
            // the drive shall not be configured.
            string appName = APEnvironment.LanguageModelMgr.GetApplicationNameByGuid(appGuid);
            // GetApplicationNameByGuid may return null; that counts as no configuration
            // application.
            bool hasConfigAppl = appName != null && appName.Contains(SMConstants.HIDDENONLINECONFIGAPPLICATION);

            bool isCompilerVersionOk = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0);

            if (hasConfigAppl && isCompilerVersionOk)
            {
                // Set around the loads so any Validating triggered meanwhile does not write again.
                m_xUpdateTextFields = true;

                ReadAndWriteParam("smci.Distance", tbDistance, DeviceParameter.COMM_INCH_DISTANCE);
                ReadAndWriteParam("smci.Velocity", tbVelocity, DeviceParameter.COMM_INCH_VELOCITY);
                ReadAndWriteParam("smci.Acceleration", tbAcceleration, DeviceParameter.COMM_INCH_ACCELERATION);
                ReadAndWriteParam("smci.Deceleration", tbDeceleration, DeviceParameter.COMM_INCH_DECELERATION);
                ReadAndWriteParam("smci.Jerk", tbJerk, DeviceParameter.COMM_INCH_JERK);
                // Both parameter-number variables are seeded from the same stored parameter and
                // the same text box.
                ReadAndWriteParam("mcrp.ParameterNumber", tbParameter, DeviceParameter.COMM_MCRP_PARAM);
                ReadAndWriteParam("mcwp.ParameterNumber", tbParameter, DeviceParameter.COMM_MCRP_PARAM);
                ReadAndWriteParam("mcwp.Value", tbPreparedValue, DeviceParameter.COMM_MCWP_VALUE);

                m_xUpdateTextFields = false;

                // Created after the initial writes, so the first callbacks report values that
                // already include the loaded settings.
                CreateWatches();
                lbConfigMode.Visible = false;
                lbCompilerVersion.Visible = false;

                SetVisibility(true);
            }
            else
            {
                lbConfigMode.Visible = !hasConfigAppl;
                lbCompilerVersion.Visible = !isCompilerVersionOk;
                SetVisibility(false);
            }
		}

        /// <summary>
        /// Leaves lbConfigMode and lbCompilerVersion alone; callers set those themselves.
        /// </summary>
        private void SetVisibility(bool b)
        {
            gbControl.Visible = b;
            gbError.Visible = b;
            gbHoming.Visible = b;
            gbInch.Visible = b;
            gbRead.Visible = b;
            oc.Visible = b;
        }

        /// <summary>
        /// Releasing the watches empties m_ovrs, so the next login or showing creates new ones.
        /// </summary>
        private void OnAfterLogout(object sender, EventArgs e)
		{
			SetVisibility(false);
			this.m_bPowerCommand = false;
			ReleaseWatches();
		}

		/// <summary>
		/// Paths are relative to the device's instance path. Several variables share one handler:
		/// mcr.Done and mcr.Error both end a reset, and mch.Done, mch.Error and mch.CommandAborted
		/// all end homing. Without a device or application guid nothing is added, so m_ovrs stays
		/// empty and a later UpdateWatchState retries.
		/// </summary>
		private void CreateWatches()
		{
			if(m_ovrs.Count == 0)
			{
                var currentWatches = new List<Tuple<string, OnlineVarRefEventHandler>>();
                currentWatches.Add(Tuple.Create<string, OnlineVarRefEventHandler>("mcp.Status", OnPowerStatusChanged));
                currentWatches.Add(Tuple.Create<string, OnlineVarRefEventHandler>("mcr.Done", OnResetDone));
                currentWatches.Add(Tuple.Create<string, OnlineVarRefEventHandler>("mcr.Error", OnResetDone));
                currentWatches.Add(Tuple.Create<string, OnlineVarRefEventHandler>("bError", OnError));
                currentWatches.Add(Tuple.Create<string, OnlineVarRefEventHandler>("mch.Done", OnHomeDone));
                currentWatches.Add(Tuple.Create<string, OnlineVarRefEventHandler>("mch.Busy", OnHomeBusy));
                currentWatches.Add(Tuple.Create<string, OnlineVarRefEventHandler>("mch.Error", OnHomeDone));
                currentWatches.Add(Tuple.Create<string, OnlineVarRefEventHandler>("mch.CommandAborted", OnHomeDone));
                currentWatches.Add(Tuple.Create<string, OnlineVarRefEventHandler>("smci.Distance", OnInchDistance));
                currentWatches.Add(Tuple.Create<string, OnlineVarRefEventHandler>("smci.Velocity", OnInchVelocity));
                currentWatches.Add(Tuple.Create<string, OnlineVarRefEventHandler>("smci.Acceleration", OnInchAcceleration));
                currentWatches.Add(Tuple.Create<string, OnlineVarRefEventHandler>("smci.Deceleration", OnInchDeceleration));
                currentWatches.Add(Tuple.Create<string, OnlineVarRefEventHandler>("smci.Jerk", OnInchJerk));
                currentWatches.Add(Tuple.Create<string, OnlineVarRefEventHandler>("mcwp.Done", OnWriteDone));
                currentWatches.Add(Tuple.Create<string, OnlineVarRefEventHandler>("mcwp.Error", OnWriteDone));
                currentWatches.Add(Tuple.Create<string, OnlineVarRefEventHandler>("mcrp.Value", OnReadValue));
                currentWatches.Add(Tuple.Create<string, OnlineVarRefEventHandler>("mcrp.Valid", OnReadValid));

                IObject dalDevice = m_smc.GetDevice(false);
                Guid appGuid = m_smc.GetAppGuid();
                if (null != dalDevice && Guid.Empty != appGuid)
                {
                    m_ovrs.AddRange(OCH.CreateWatches(currentWatches, m_smc, Commissioning.InstancePath(dalDevice.MetaObject.Name)));
                }
			}
		}

		/// <summary>
		/// Count check avoids calling OCH for an empty list; Clear lets CreateWatches build again.
		/// </summary>
		private void ReleaseWatches()
		{
			if(this.m_ovrs.Count > 0)
			{
				OCH.ReleaseWatches( this.m_ovrs );
				this.m_ovrs.Clear();
			}
		}
        #endregion

		public bool HasOnlineMode { get { return true; } }

		/// <summary>
		/// Until the warning has been acknowledged, each click prompts with No as the default; No
		/// leaves the command and the drive unchanged.
		/// </summary>
		private void bPower_Click(object sender, EventArgs e)
		{
			PromptResult result;
			if( s_xWarningAcknowledged == false)
				result = ((IMessageService3)APEnvironment.Engine.MessageService).Prompt( Strings.Info_Commissioning, PromptChoice.YesNo, PromptResult.No, "CommissioningWarning_Power" );
			else
				result = PromptResult.Yes;
			
			if( result == PromptResult.Yes )
			{
				s_xWarningAcknowledged = true;
				// Toggled before the write, so the button image shows the requested command, not
				// the reported status.
				this.m_bPowerCommand = !this.m_bPowerCommand;
				OCH.WriteValue("mcp.bRegulatorOn", this.m_smc, Commissioning.InstancePath(this.m_smc.GetDevice(false).MetaObject.Name), this.m_bPowerCommand );
				this.UpdateButtonIcons();
			}
		}

		/// <summary>
		/// Execute stays true until OnHomeDone sees a finishing signal and writes it back to false.
		/// </summary>
		private void bHome_Click(object sender, EventArgs e)
		{
			this.m_bHomeCommand = true;
			OCH.WriteValue("mch.Execute", this.m_smc, Commissioning.InstancePath(this.m_smc.GetDevice(false).MetaObject.Name), true );
			this.UpdateButtonIcons();
		}

		/// <summary>
		/// Same pattern as homing: Execute is set here and cleared by OnResetDone.
		/// </summary>
		private void bReset_Click(object sender, EventArgs e)
		{
			this.m_bResetCommand = true;
			OCH.WriteValue("mcr.Execute", this.m_smc, Commissioning.InstancePath(this.m_smc.GetDevice(false).MetaObject.Name), true );
			this.UpdateButtonIcons();
		}

		/// <summary>
		/// Ignores updates while the variable is not Ok or has a prepared value pending; the cast
		/// assumes a BOOL variable.
		/// </summary>
		private void OnPowerStatusChanged(IOnlineVarRef varRef)
		{
			if( varRef.State == VarRefState.Ok && varRef.PreparedValue == null )
			{
				this.m_bPowerStatus = (bool)varRef.Value;
				this.UpdateButtonIcons();
			}
		}

		/// <summary>
		/// Only a true Done/Error with a valid application clears the command and Execute; the
		/// icons are redrawn in every case.
		/// </summary>
		private void OnResetDone(IOnlineVarRef varRef)
		{
            Guid appGuid = m_smc.GetAppGuid();
            if (appGuid != Guid.Empty)
            {
                if (varRef.State == VarRefState.Ok && varRef.PreparedValue == null)
                {
                    if ((bool)varRef.Value)
                    {
                        this.m_bResetCommand = false;
                        OCH.WriteValue("mcr.Execute", this.m_smc, Commissioning.InstancePath(this.m_smc.GetDevice(false).MetaObject.Name), false);
                    }
                }
            }
            this.UpdateButtonIcons();
		}

		/// <summary>
		/// Serves mch.Done, mch.Error and mch.CommandAborted, so any of them ending true releases
		/// Execute.
		/// </summary>
		private void OnHomeDone(IOnlineVarRef varRef)
		{
            Guid appGuid = m_smc.GetAppGuid();
            if (appGuid != Guid.Empty)
            {
                if (varRef.State == VarRefState.Ok && varRef.PreparedValue == null)
                {
                    if ((bool)varRef.Value)
                    {
                        this.m_bHomeCommand = false;
                        OCH.WriteValue("mch.Execute", this.m_smc, Commissioning.InstancePath(this.m_smc.GetDevice(false).MetaObject.Name), false);
                    }
                }
            }
            this.UpdateButtonIcons();
		}

		/// <summary>
		/// Mirrors mch.Busy into the homing status pictures.
		/// </summary>
		private void OnHomeBusy(IOnlineVarRef varRef)
		{
			if( varRef.State == VarRefState.Ok && varRef.PreparedValue == null )
			{
				this.m_bHomeBusy = (bool)varRef.Value;
				this.UpdateButtonIcons();
			}
		}

		/// <summary>
		/// Mirrors bError into the error status pictures.
		/// </summary>
		private void OnError(IOnlineVarRef varRef)
		{
			if( varRef.State == VarRefState.Ok && varRef.PreparedValue == null )
			{
				this.m_bError = (bool)varRef.Value;
				this.UpdateButtonIcons();
			}
		}

        /// <summary>
        /// Parses the text as a real first and falls back to an integer; negative values are
        /// rejected on both paths. Example: "2.5" writes 2.5; if the real parse of "3" throws, the
        /// integer path writes 3.0; "-1" fails both and sets e.Cancel, which keeps focus in the
        /// box. The stored parameter keeps the text as entered, not the converted number.
        /// </summary>
        private void CheckAndWriteLREALValue(string stVar, TextBox tb, uint Param, System.ComponentModel.CancelEventArgs e)
        {
            TypeClass cl;
            object o;
            IConverterFromIEC cnv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            bool xConnVal = false;
            double dConnVal = 0;

            string enteredValue = tb.Text;

            try
            {
                cnv.GetReal(enteredValue, out o, out cl);
                // A failed parse or a result that is not a double throws and lands in the catch
                // below, leaving xConnVal false.
                if ((double)o >= 0)
                {
                    dConnVal = (double)o;
                    xConnVal = true;
                }
            }
            catch { }
            if (!xConnVal)
            {
                try
                {
                    cnv.GetInteger(enteredValue, out o, out cl);
                    // Parsing via ToString accepts whatever integer type the converter boxed.
                    long lValue = Int64.Parse(o.ToString());
                    if (lValue >= 0)
                    {
                        dConnVal = lValue;
                        xConnVal = true;
                    }
                }
                catch { }
            }

            if (xConnVal)
            {
                OCH.WriteValue(stVar, this.m_smc, Commissioning.InstancePath(this.m_smc.GetDevice(false).MetaObject.Name), dConnVal);
                // A zero Param writes only the online variable and stores nothing.
                if (Param != 0)
                {
                    StoreSettingInParameter(Param, stVar, "std:LREAL", enteredValue);
                }
            }
            else
            {
                // Null args come from ReadAndWriteParam, where invalid text is dropped silently.
                if (e != null)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Reads through GetConnector(false) and asks for GetConnector(true) only on the paths that
        /// change something: adding a missing parameter named "Commisioning." plus the variable,
        /// with no access rights and SetDownload(false), or updating a differing value. An
        /// unchanged value causes no change.
        /// </summary>
        private void StoreSettingInParameter(uint Param, string stVar, string stType, string stValue )
        {
            IConnector con = this.m_smc.GetConnector(false);

            if (con != null)
            {
                IParameter4 pa = con.HostParameterSet.GetParameter(Param) as IParameter4;
                if (pa == null)
                {
                    con = this.m_smc.GetConnector(true);
                    pa = con.HostParameterSet.AddParameter(Param, "Commisioning." + stVar, AccessRight.None, AccessRight.None, ChannelType.None, stType) as IParameter4;
                    if (pa != null)
                    {
                        pa.Value = stValue;
                        pa.SetDownload(false);
                    }
                }
                else if (pa.Value != stValue)
                {
                    con = this.m_smc.GetConnector(true);
                    if (con != null)
                    {
                        pa = con.HostParameterSet.GetParameter(Param) as IParameter4;
                        if (pa != null)
                        {
                            pa.Value = stValue;
                        }
                    }
                }
            }
        }

		/// <summary>
		/// The five inch-box handlers differ only in variable, box and parameter id.
		/// </summary>
		private void tbDistance_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
            if (!m_xUpdateTextFields)
            {
                CheckAndWriteLREALValue("smci.Distance", tbDistance, DeviceParameter.COMM_INCH_DISTANCE, e);
            }
		}

		private void tbVelocity_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
            if (!m_xUpdateTextFields)
            {
                CheckAndWriteLREALValue("smci.Velocity", tbVelocity, DeviceParameter.COMM_INCH_VELOCITY, e);
            }
		}

		private void tbAcceleration_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
            if (!m_xUpdateTextFields)
            {
                CheckAndWriteLREALValue("smci.Acceleration", tbAcceleration, DeviceParameter.COMM_INCH_ACCELERATION, e);
            }
		}

		private void tbDeceleration_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
            if (!m_xUpdateTextFields)
            {
                CheckAndWriteLREALValue("smci.Deceleration", tbDeceleration, DeviceParameter.COMM_INCH_DECELERATION, e);
            }
		}

		private void tbJerk_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
            if (!m_xUpdateTextFields)
            {
                CheckAndWriteLREALValue("smci.Jerk", tbJerk, DeviceParameter.COMM_INCH_JERK, e);
            }
		}

        /// <summary>
        /// Formats the monitored value as a decimal LREAL. The flag is cleared after the try, so a
        /// failed conversion leaves the text unchanged and still resets the flag.
        /// </summary>
        private void SetMonitorValueIntoTextbox(TextBox tb, Object o)
        {
            IConverterToIEC cnv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);
            
            m_xUpdateTextFields = true;
            try
            {
                tb.Text = cnv.GetReal(o, TypeClass.LReal);
            }
            catch { }
            m_xUpdateTextFields = false;
        }

        /// <summary>
        /// Monitored values overwrite whatever the user typed when a new callback arrives.
        /// </summary>
        private void OnInchDistance(IOnlineVarRef varRef)
        {
            if (varRef.State == VarRefState.Ok && varRef.PreparedValue == null)
            {
                SetMonitorValueIntoTextbox(tbDistance, varRef.Value);
            }
        }

        private void OnInchVelocity(IOnlineVarRef varRef)
        {
            if (varRef.State == VarRefState.Ok && varRef.PreparedValue == null)
            {
                SetMonitorValueIntoTextbox(tbVelocity, varRef.Value);
            }
        }

        private void OnInchAcceleration(IOnlineVarRef varRef)
        {
            if (varRef.State == VarRefState.Ok && varRef.PreparedValue == null)
            {
                SetMonitorValueIntoTextbox(tbAcceleration, varRef.Value);
            }
        }

        private void OnInchDeceleration(IOnlineVarRef varRef)
        {
            if (varRef.State == VarRefState.Ok && varRef.PreparedValue == null)
            {
                SetMonitorValueIntoTextbox(tbDeceleration, varRef.Value);
            }
        }

        private void OnInchJerk(IOnlineVarRef varRef)
        {
            if (varRef.State == VarRefState.Ok && varRef.PreparedValue == null)
            {
                SetMonitorValueIntoTextbox(tbJerk, varRef.Value);
            }
        }

        /// <summary>
        /// Inching lasts only while the button is held: down writes true and up writes false.
        /// Without an application guid nothing is written, but the icon is still redrawn.
        /// </summary>
        private void bInchNeg_Down(object sender, EventArgs e)
        {
            Guid appGuid = m_smc.GetAppGuid();
            if (appGuid != Guid.Empty)
            {
                this.m_bInchNeg = true;
                OCH.WriteValue("smci.InchBackward", this.m_smc, Commissioning.InstancePath(this.m_smc.GetDevice(false).MetaObject.Name), this.m_bInchNeg);
            }
            this.UpdateButtonIcons();
        }

		private void bInchNeg_Up(object sender, EventArgs e)
		{
            Guid appGuid = m_smc.GetAppGuid();
            if (appGuid != Guid.Empty)
            {
                this.m_bInchNeg = false;
                OCH.WriteValue("smci.InchBackward", this.m_smc, Commissioning.InstancePath(this.m_smc.GetDevice(false).MetaObject.Name), this.m_bInchNeg);
            }
			this.UpdateButtonIcons();
		}

		private void bInchPos_Down(object sender, EventArgs e)
		{
            Guid appGuid = m_smc.GetAppGuid();
            if (appGuid != Guid.Empty)
            {
                this.m_bInchPos = true;
                OCH.WriteValue("smci.InchForward", this.m_smc, Commissioning.InstancePath(this.m_smc.GetDevice(false).MetaObject.Name), this.m_bInchPos);
            }
            this.UpdateButtonIcons();
        }

		private void bInchPos_Up(object sender, EventArgs e)
		{
            Guid appGuid = m_smc.GetAppGuid();
            if (appGuid != Guid.Empty)
            {
                this.m_bInchPos = false;
                OCH.WriteValue("smci.InchForward", this.m_smc, Commissioning.InstancePath(this.m_smc.GetDevice(false).MetaObject.Name), this.m_bInchPos);
            }
			this.UpdateButtonIcons();
		}

		/// <summary>
		/// Handles both mcwp.Done and mcwp.Error; either one reading true ends the pending write by
		/// writing Execute false.
		/// </summary>
		private void OnWriteDone(IOnlineVarRef varRef)
		{
            Guid appGuid = m_smc.GetAppGuid();
            if (appGuid != Guid.Empty)
            {
                if (this.m_bWriteCommand && varRef.State == VarRefState.Ok && varRef.PreparedValue == null)
                {
                    if ((bool)varRef.Value)
                    {
                        this.m_bWriteCommand = false;
                        OCH.WriteValue("mcwp.Execute", this.m_smc, Commissioning.InstancePath(this.m_smc.GetDevice(false).MetaObject.Name), false);
                    }
                }
            }
        }

		/// <summary>
		/// Shows the value last read for the parameter number in tbValue.
		/// </summary>
		private void OnReadValue(IOnlineVarRef varRef)
		{
            Guid appGuid = m_smc.GetAppGuid();
            if (appGuid != Guid.Empty)
            {
                if (varRef.State == VarRefState.Ok && varRef.PreparedValue == null)
                {
                    SetMonitorValueIntoTextbox(tbValue, varRef.Value);
                }
            }
        }

		/// <summary>
		/// Hides the read value while mcrp.Valid is false.
		/// </summary>
		private void OnReadValid(IOnlineVarRef varRef)
		{
			if( varRef.State == VarRefState.Ok && varRef.PreparedValue == null )
			{
				tbValue.Visible = (bool)varRef.Value;
			}
		}

		/// <summary>
		/// The value is written and stored first; Execute is set only if that validation did not
		/// cancel. A second click while a write is pending does nothing.
		/// </summary>
		private void btWrite_Click(object sender, EventArgs e)
		{
            Guid appGuid = m_smc.GetAppGuid();
            if (appGuid != Guid.Empty)
            {
                if (!m_bWriteCommand)
                {
                    System.ComponentModel.CancelEventArgs ce = new System.ComponentModel.CancelEventArgs();
                    CheckAndWriteLREALValue("mcwp.Value", tbPreparedValue, DeviceParameter.COMM_MCWP_VALUE, ce);
                    if (!ce.Cancel)
                    {
                        OCH.WriteValue("mcwp.Execute", this.m_smc, Commissioning.InstancePath(this.m_smc.GetDevice(false).MetaObject.Name), true);
                        m_bWriteCommand = true;
                    }
                }
            }
            this.UpdateButtonIcons();
        }

        private void tbParameter_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ActivateParameterInput();
        }

        /// <summary>
        /// Parses tbParameter as an integer; any parse or write failure is swallowed and leaves the
        /// variables unchanged. Example: "42" stores "42" as a UDINT parameter and writes 42 to
        /// both mcwp.ParameterNumber and mcrp.ParameterNumber, so reads and writes target the same
        /// parameter.
        /// </summary>
        private void ActivateParameterInput()
        {
            TypeClass cl;
            object o;
            if (!m_xUpdateTextFields)
            {
                IConverterFromIEC cnv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                bool a = false;
                long Value = 0;

                string enteredValue = tbParameter.Text;

                if (a == false)
                {
                    try
                    {
                        cnv.GetInteger(enteredValue, out o, out cl);
                        Value = Int64.Parse(o.ToString());
                        StoreSettingInParameter(DeviceParameter.COMM_MCRP_PARAM, "mcrp.ParameterNumber", "std:UDINT", enteredValue);
                        OCH.WriteValue("mcwp.ParameterNumber", this.m_smc, Commissioning.InstancePath(this.m_smc.GetDevice(false).MetaObject.Name), Value);
                        OCH.WriteValue("mcrp.ParameterNumber", this.m_smc, Commissioning.InstancePath(this.m_smc.GetDevice(false).MetaObject.Name), Value);

                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Enter applies the number at once; leaving the box runs the same code again through
        /// Validating.
        /// </summary>
        private void tbParameter_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                ActivateParameterInput();
            }
        }
    }
}
