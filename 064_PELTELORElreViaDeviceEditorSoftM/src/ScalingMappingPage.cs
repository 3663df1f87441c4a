/*
 * Presents an editor page for a SoftMotion drive device that shows the motor type, one of three
 * scaling panels and a mapping panel, all backed by the device's host parameter set. ReadParams
 * reads ISLINEARMOTOR and SCALINGSETTINGSINDRIVE through the device context's connector, decides
 * which scaling panel to show and passes the reading on to that panel and to the mapping control.
 * Toggling the motor-type radio buttons writes ISLINEARMOTOR back. The mapping control reaches the
 * device through SoftMotionService, which forwards each call to
 * APEnvironment.StaticSoftMotionEditor with a cached connector, while SMConstants and
 * DeviceParameter hold parameter IDs plus helpers that reduce fractions and build the ratio of
 * technical units to drive increments.
 */
using System;
using _3S.ElreVia.Core.OnlineHelp;
using System.Windows.Forms;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	#region ScalingMappingPage

	/// <summary>
	/// Page hosted by the device editor through ISMEditorPage; its child panels are created in
	/// InitializeComponent, so the constructor must call that before touching any of them.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia_softmotion.chm::/_sm_edt_drive_scaling_mapping.htm")]
	internal class ScalingMappingPage : UserControl, ISMEditorPage
	{
		// Variablen
		private ISMDeviceContext m_smc = null;
		/// <summary>
		/// Set while ReadParams pushes parameter values into the controls, so the CheckedChanged
		/// handler ignores changes caused by the read itself instead of writing them back to the
		/// device.
		/// </summary>
		private bool _bUpdatingData;
		/// <summary>
		/// Three alternative scaling panels stacked inside gbScaling; ReadParams shows and enables
		/// at most one of them at a time.
		/// </summary>
		ScalingSettings_ScalingInDrive m_scalingSettingsDrive = null;
		ScalingSettings_Linear m_scalingSettingsLinear = null;
		ScalingSettings_Full m_scalingSettingsFull = null;

		/// <summary> 
		/// Benötigte Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox gbScaling;
		private System.Windows.Forms.GroupBox gbMapping;
		private System.Windows.Forms.TableLayoutPanel tlScaling;
		private GroupBox gbMotorType;
		public System.Windows.Forms.RadioButton rbRotary;
		public System.Windows.Forms.RadioButton rbLinear;
		private MappingControl m_mappingControl;


		// Funktionen
		public ScalingMappingPage(ISMDeviceContext smc)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The context must be stored before the Initialize calls, since each panel gets a
			// delegate bound to m_smc.GetConnector and the mapping service reads a connector from
			// it when constructed.
			m_smc = smc;

			m_scalingSettingsFull.Initialize(new GetConnectorT(m_smc.GetConnector));
			m_scalingSettingsLinear.Initialize(new GetConnectorT(m_smc.GetConnector));
			m_scalingSettingsDrive.Initialize(new GetConnectorT(m_smc.GetConnector));
			// SoftMotionService fetches its connector in its constructor, so the mapping control
			// starts out with whatever GetConnector(false) returns at this point.
			m_mappingControl.Initialize(new SoftMotionService(m_smc));
		}

		/// <summary> 
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool bDisposing)
		{
			if (bDisposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(bDisposing);
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScalingMappingPage));
			this.gbMapping = new System.Windows.Forms.GroupBox();
			this.m_mappingControl = new MappingControl();
			this.gbScaling = new System.Windows.Forms.GroupBox();
			this.m_scalingSettingsFull = new PELTELOR.ElreVia.DeviceEditorSoftMotion.ScalingSettings_Full();
			this.m_scalingSettingsLinear = new PELTELOR.ElreVia.DeviceEditorSoftMotion.ScalingSettings_Linear();
			this.m_scalingSettingsDrive = new PELTELOR.ElreVia.DeviceEditorSoftMotion.ScalingSettings_ScalingInDrive();
			this.tlScaling = new System.Windows.Forms.TableLayoutPanel();
			this.gbMotorType = new System.Windows.Forms.GroupBox();
			this.rbRotary = new System.Windows.Forms.RadioButton();
			this.rbLinear = new System.Windows.Forms.RadioButton();
			this.gbMapping.SuspendLayout();
			this.gbScaling.SuspendLayout();
			this.tlScaling.SuspendLayout();
			this.gbMotorType.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbMapping
			// 
			resources.ApplyResources(this.gbMapping, "gbMapping");
			this.gbMapping.Controls.Add(this.m_mappingControl);
			this.gbMapping.Name = "gbMapping";
			this.gbMapping.TabStop = false;
			// 
			// m_mappingControl
			// 
			resources.ApplyResources(this.m_mappingControl, "m_mappingControl");
			this.m_mappingControl.Name = "m_mappingControl";
			// 
			// gbScaling
			// 
			this.gbScaling.Controls.Add(this.m_scalingSettingsFull);
			this.gbScaling.Controls.Add(this.m_scalingSettingsLinear);
			this.gbScaling.Controls.Add(this.m_scalingSettingsDrive);
			resources.ApplyResources(this.gbScaling, "gbScaling");
			this.gbScaling.Name = "gbScaling";
			this.gbScaling.TabStop = false;
			// 
			// m_scalingSettingsFull
			// 
			resources.ApplyResources(this.m_scalingSettingsFull, "m_scalingSettingsFull");
			this.m_scalingSettingsFull.Name = "m_scalingSettingsFull";
			// 
			// m_scalingSettingsLinear
			// 
			resources.ApplyResources(this.m_scalingSettingsLinear, "m_scalingSettingsLinear");
			this.m_scalingSettingsLinear.Name = "m_scalingSettingsLinear";
			// 
			// m_scalingSettingsDrive
			// 
			resources.ApplyResources(this.m_scalingSettingsDrive, "m_scalingSettingsDrive");
			this.m_scalingSettingsDrive.Name = "m_scalingSettingsDrive";
			// 
			// tlScaling
			// 
			this.tlScaling.Controls.Add(this.gbMotorType, 0, 0);
			this.tlScaling.Controls.Add(this.gbScaling, 1, 0);
			resources.ApplyResources(this.tlScaling, "tlScaling");
			this.tlScaling.Name = "tlScaling";
			// 
			// gbMotorType
			// 
			this.gbMotorType.Controls.Add(this.rbRotary);
			this.gbMotorType.Controls.Add(this.rbLinear);
			this.gbMotorType.Cursor = System.Windows.Forms.Cursors.Default;
			resources.ApplyResources(this.gbMotorType, "gbMotorType");
			this.gbMotorType.Name = "gbMotorType";
			this.gbMotorType.TabStop = false;
			// 
			// rbRotary
			// 
			resources.ApplyResources(this.rbRotary, "rbRotary");
			this.rbRotary.Name = "rbRotary";
			this.rbRotary.CheckedChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// rbLinear
			// 
			resources.ApplyResources(this.rbLinear, "rbLinear");
			this.rbLinear.Name = "rbLinear";
			this.rbLinear.CheckedChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// ScalingMappingPage
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.tlScaling);
			this.Controls.Add(this.gbMapping);
			this.Name = "ScalingMappingPage";
			this.gbMapping.ResumeLayout(false);
			this.gbScaling.ResumeLayout(false);
			this.tlScaling.ResumeLayout(false);
			this.gbMotorType.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		#region ISMEditorPage Members

		public void ReadParams()
		{
			IConnector con = m_smc.GetConnector(false);
			// With no connector, or while a read is already running, the call does nothing and the
			// controls keep their current values.
			if (!_bUpdatingData && con != null)
			{
				_bUpdatingData = true;

				ParamAccessor hpsa = new ParamAccessor(con.HostParameterSet);

				// Scaling in Drive
				IParameter parameter = con.HostParameterSet.GetParameter((int)DeviceParameter.SCALINGSETTINGSINDRIVE);
				// A missing parameter counts as false, so devices without it fall back to the full
				// or linear panel.
				bool bScalingInDrive = parameter != null && ParamAccessor.ToBool(parameter.Value);
				m_scalingSettingsDrive.Visible = bScalingInDrive;
				m_scalingSettingsDrive.Enabled = bScalingInDrive;

				// ISLINEARMOTOR.
				parameter = con.HostParameterSet.GetParameter((int)DeviceParameter.ISLINEARMOTOR);
				// A missing ISLINEARMOTOR parameter is treated as a rotary motor.
				bool bLinear = parameter != null && ParamAccessor.ToBool(parameter.Value);
				// Setting Checked raises CheckedChanged, but _bUpdatingData is true here, so
				// _ehDataChanged returns without writing.
				rbLinear.Checked = bLinear;
				rbRotary.Checked = !bLinear;

				// Visible/Enabled scaling settings.
				bool bParamsPresentFull = m_scalingSettingsFull.RequiredParametersPresent();
				bool bParamsPresentLinear = m_scalingSettingsLinear.RequiredParametersPresent();
				// Scaling in the drive takes precedence; otherwise the motor type picks the panel,
				// which shows only if its required parameters exist. Example: in-drive false,
				// linear true and linear parameters present leaves only the linear panel visible;
				// with the linear parameters missing, no panel shows and gbScaling is hidden.
				bool bScalingFull = bParamsPresentFull && !bScalingInDrive && !bLinear;
				bool bScalingLinear = bParamsPresentLinear && !bScalingInDrive && bLinear;
				m_scalingSettingsFull.Visible = bScalingFull;
				m_scalingSettingsFull.Enabled = bScalingFull;
				m_scalingSettingsLinear.Visible = bScalingLinear;
				m_scalingSettingsLinear.Enabled = bScalingLinear;

				// Read params.
				if (bScalingInDrive)
				{
					// Only the panel that was made visible reads its parameters; the hidden ones
					// are left untouched.
					m_scalingSettingsDrive.ReadParams();
				}
				else if (bScalingFull)
				{
					m_scalingSettingsFull.ReadParams();
				}
				else if (bScalingLinear)
				{
					m_scalingSettingsLinear.ReadParams();
				}

				// Visibility of scaling groupbox.
				gbScaling.Visible = bScalingInDrive | bScalingFull | bScalingLinear;

				// Mapping.
				m_mappingControl.ReadParams();

				// Visibility of mapping groupbox.
				gbMapping.Visible = m_mappingControl.HasMappings();

				_bUpdatingData = false;
			}
		}

		/// <summary>
		/// Shared handler for both radio buttons. A switch raises CheckedChanged on each of them,
		/// so it runs twice, but both runs write the same rbLinear.Checked value.
		/// </summary>
		private void _ehDataChanged(object sender, EventArgs e)
		{
			if (_bUpdatingData)
			{
				return;
			}

			// Requests the connector with true, unlike ReadParams, because this path changes the
			// parameter set.
			IConnector3 con = m_smc.GetConnector(true);
			ParamAccessor hpsa = new ParamAccessor(con.HostParameterSet);

			// If the device does not support the parameter ISLINEARMOTOR, add it.
			if (!hpsa.Contains(DeviceParameter.ISLINEARMOTOR))
			{
				// Adds the parameter with the name and type from DeviceParameter and read and
				// read-write access rights, so SetBool has a target on devices that lack it.
				con.HostParameterSet.AddParameter((int)DeviceParameter.ISLINEARMOTOR, DeviceParameter.ISLINEARMOTOR_NAME, AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, DeviceParameter.ISLINEARMOTOR_TYPE);
			}

			// Write ISLINEARMOTOR.
			hpsa.SetBool(DeviceParameter.ISLINEARMOTOR, rbLinear.Checked);
		}

		/// <summary>
		/// Login and logout hooks of ISMEditorPage; this page keeps no online state, so they do
		/// nothing.
		/// </summary>
		public void BeforeLogin()
		{
			// NOP
		}

		public void AfterLogin()
		{
			// NOP
		}

		public void BeforeLogout()
		{
			// NOP
		}

		#endregion

		#region IEditorPage Members

		/// <summary>
		/// The page itself is the control the editor embeds.
		/// </summary>
		public Control Control
		{
			get
			{
				return this;
			}
		}

		public System.Drawing.Icon Icon
		{
			get
			{
				// No icon is supplied for this page.
				return null;
			}
		}

		public string PageName
		{
			get
			{
				return Strings.ScalingMappingPageName;
			}
		}

		public string PageIdentifier
		{
			get
			{
				return "SM_ScalingMapping";
			}
		}

		#endregion
	}

	#endregion

	#region SoftMotionService

	/// <summary>
	/// Adapter handed to MappingControl that keeps the device context and a cached connector and
	/// forwards each mapping operation to APEnvironment.StaticSoftMotionEditor with that connector.
	/// </summary>
	internal class SoftMotionService : PELTELOR.ElreVia.DeviceEditorSoftMotion.ISoftMotionService
	{
		#region Members

		IConnector m_con;
		ISMDeviceContext m_smc;

		public SoftMotionService(ISMDeviceContext smc)
		{
			m_smc = smc;
			// Starts with the connector from GetConnector(false). It is kept until
			// RequestWritableConnector replaces it with GetConnector(true), after which every
			// later call uses the new one.
			m_con = m_smc.GetConnector(false);
		}

		#endregion // Members

		#region ISoftMotionService member functions

		public void RequestWritableConnector()
		{
			m_con = m_smc.GetConnector(true);
		}

		public IConnector Connector
		{
			get { return m_con; }
		}

		public int SetMappingTable(string sTableName, uint uiParamBase, System.Windows.Forms.DataGridView dgv)
		{
			return APEnvironment.StaticSoftMotionEditor.SetMappingTable(m_con, sTableName, uiParamBase, dgv);
		}

		public void UpdateMappingTable(System.Windows.Forms.DataGridView dgvInputs, System.Windows.Forms.DataGridView dgvOutputs, ref int iNumberInputs, ref int iNumberOutputs)
		{
			APEnvironment.StaticSoftMotionEditor.UpdateMappingTable(m_con, dgvInputs, dgvOutputs, ref iNumberInputs, ref iNumberOutputs);
		}

		public void ReadParamsFromMappingTable(int iNumberParams, uint uiParamBase, System.Windows.Forms.DataGridView dgv)
		{
			APEnvironment.StaticSoftMotionEditor.ReadParamsFromMappingTable(m_con, iNumberParams, uiParamBase, dgv);
		}

		public void ReadMappingParamsFromConfig(int iNumberParams, uint uiParamBase, System.Windows.Forms.DataGridView dgv)
		{
			APEnvironment.StaticSoftMotionEditor.ReadMappingParamsFromConfig(m_con, iNumberParams, uiParamBase, dgv);
		}

		public void DoAutoMapping()
		{
			// Unlike the other calls, this one also passes the connector editor frame and the
			// device obtained with GetDevice(false).
			APEnvironment.StaticSoftMotionEditor.DoAutoMapping(m_smc.GetConnectorEditorFrame(), m_con, m_smc.GetDevice(false));
		}

		#endregion // ISoftMotionService member functions
	}
	#endregion // SoftMotionService

	#region SMConstants

	/// <summary>
	/// The values are static readonly fields, so they are assigned when the class is first used
	/// rather than compiled into callers; PLUGIN_GUID is read from the executing assembly's
	/// attribute at that moment.
	/// </summary>
	public static class SMConstants
	{
		// Device types and module types
		public static readonly int SM_DRIVE_GENERAL = 1024;
		public static readonly int SM_DRIVE_POSCONTROL = 1025;
		public static readonly int SM_DRIVE_CAN = 1026;
		public static readonly int SM_DRIVE_ETHERCAT = 1027;
		public static readonly int SM_DRIVE_SPECIFIC = 1029;
		public static readonly int SM_DRIVE_SERCOSIII = 1030;
		public static readonly int SM_ENCODER = 1152;
		public static readonly int SM_ENCODER_FIX = 1153;
		public static readonly int SM_ENCODER_CAN = 1154;
		public static readonly int SM_ENCODER_ETHERCAT = 1155;
		public static readonly int SML_DRIVE_CAN = 1184;
		public static readonly int SML_DRIVE_ETHERCAT = 1185;
		public static readonly int SM_DRIVE_LOGIC = 1248;
		public static readonly int SML_DRIVE_CiA402_GENERIC = 1278;
		public static readonly int SM_DRIVE_CiA402_GENERIC = 1279;
		public static readonly int SM_DRIVE_SOE_GENERIC = 1279;

		// CAN
		public static readonly uint CAN_REMOTE_DEVICE = 18;
		public static readonly string CAN_PARAMETER_ENTRY_INDEX = "Index";
		public static readonly string CAN_PARAMETER_ENTRY_SUBINDEX = "SubIndex";
		public static readonly uint CAN_PDORECEIVE_MAPPING_START_ADDRESS = 291504144;
		public static readonly uint CAN_PDOTRANSMIT_MAPPING_START_ADDRESS = 295698448;
		public static readonly uint CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PARAM = 16;
		public static readonly uint CAN_PDORECEIVE_MAPPING_INCREMENT_PER_PDO = 4096;
		public static readonly uint CAN_PARAMETER_LOGICAL_PROFILES = 34;

		// EtherCAT
		public static readonly uint ETC_SLAVE_TYPE = 0x41;
		public static readonly uint ETC_SLAVE_MODULE_TYPE = 0x44;
		public static readonly uint ETC_RXPDO_ENTRIES = 0x70000000;
		public static readonly uint ETC_TXPDO_ENTRIES = 0x70050000;
		public static readonly uint ETC_RXPDO_INFOENTRIES = 0x70100000;
		public static readonly uint ETC_TXPDO_INFOENTRIES = 0x70150000;
		public static readonly uint ETX_RXPDO_INCREMENT = 0x00000100;
		public static readonly uint ETC_MAPNUMBEROFOUTPUTS = 0x01000000;
		public static readonly uint ETC_OUT = 0x01000001;
		public static readonly uint ETC_MAPNUMBEROFINPUTS = 0x02000000;
		public static readonly uint ETC_INP = 0x02000001;
		public static readonly string ETC_PARAMETER_PDO_NUMBEROFENTRIES = "NumberofEntries";
		public static readonly string ETC_PARAMETER_PDO_SM = "Sm";
		public static readonly string ETC_PARAMETER_ENTRY_INDEX = "Index";
		public static readonly string ETC_PARAMETER_ENTRY_SUBINDEX = "SubIndex";
		public static readonly string ETC_PARAMETER_ENTRY_SIZE = "Size";
		public static readonly uint ETC_PARAMETER_MAILBOXCAPABILITIES = 0x30000140;
		public static readonly string ETC_PARAMETER_MAILBOXCAPABILITIES_HAS_COE = "HasCoE";
		public static readonly string ETC_PARAMETER_MAILBOXCAPABILITIES_HAS_SOE = "HasSoE";
		public static readonly string ETC_PARAMETER_MAILBOXCAPABILITIES_HAS_AOE = "HasAoE";
		public static readonly string ETC_PARAMETER_MAILBOXCAPABILITIES_HAS_EOE = "HasEoE";
		public static readonly string ETC_PARAMETER_MAILBOXCAPABILITIES_HAS_FOE = "HasFoE";
		public static readonly string ETC_PARAMETER_MAILBOXCAPABILITIES_HAS_VOE = "HasVoE";
		public static readonly string ETC_PARAMETER_MAILBOXCAPABILITIES_NBR_CHANNELS = "NbrChannels";
		public static readonly string ETC_PARAMETER_MAILBOXCAPABILITIES_NBR_PROFILES = "Profiles";

		// SERCOS III
		public static readonly uint sIII_DEVICE_TYPE = 0x47;
		public static readonly uint sIII_MODULE_TYPE = 0x48;
		public static readonly uint sIII_MAPNUMBEROFOUTPUTS = 0x01000000;
		public static readonly uint sIII_OUT = 0x01000001;
		public static readonly uint sIII_MAPNUMBEROFINPUTS = 0x02000000;
		public static readonly uint sIII_INP = 0x02000001;
		public static readonly uint sIII_NUMBEROFFUNCTIONGROUP = 0x00010050;
		public static readonly uint sIII_FIRSTFUNCTIONGROUP = 0x00010051;
		public static readonly string sIII_IDN = "IDN";
		public static readonly string sIII_INCHANNELWIDTH = "INCHANNELWIDTH";
		public static readonly string sIII_OUTCHANNELWIDTH = "OUTCHANNELWIDTH";


		// PARAMETER IDENTIFICATION ------------------------------------------------------------------
		// GUID of SoftMotion PlugIn
		public static readonly Guid PLUGIN_GUID = _3S.ElreVia.Core.Components.PlugInGuidAttribute.FromAssembly(System.Reflection.Assembly.GetExecutingAssembly()).Guid;

		// Identification of "HiddenOnlineConfigModeApp"
		public static readonly string HIDDENONLINECONFIGAPPLICATION = "HiddenOnlineConfigModeApp";

		public static readonly uint SM_MAX_NUM_CIA402_DRIVES = 8;

	}

	#endregion // SMConstants

	#region DeviceParameter

	/// <summary>
	/// Parameter IDs of the host parameter set, held as uint. Callers cast them to int for
	/// GetParameter and AddParameter, and ISLINEARMOTOR_NAME and ISLINEARMOTOR_TYPE supply the name
	/// and type used when ScalingMappingPage adds that parameter.
	/// </summary>
	public static class DeviceParameter
	{
		public static readonly uint DRIVEID = 0x3fd;
		public static readonly uint VIRTUAL = 0x410;
		public static readonly uint RATIOTECHUNITSDENOM = 0x41b;
		public static readonly uint RATIOTECHUNITSNUM = 0x41c;
		public static readonly uint MOVEMENTTYPE = 0x424;
		public static readonly uint POSITIONPERIOD = 0x425;
		public static readonly uint RAMPTYPE = 0x426;

		public static readonly uint RAMPJERK = 0x478;

		public static readonly uint SWLIMITPOSITIVE = 0x4b0;
		public static readonly uint SWLIMITNEGATIVE = 0x4b1;
		public static readonly uint SWLIMITENABLE = 0x4b5;
		public static readonly uint SWMAXVELOCITY = 0x459;
		public static readonly uint SWMAXACCELERATION = 0x463;
		public static readonly uint SWMAXDECELERATION = 0x46d;
		public static readonly uint SWMAXJERK = 0x477;
		public static readonly uint SWLIMITDECELERATION = 0x4b3;
		public static readonly uint MODULODONEBYDRIVE = 0x4da;
		public static readonly uint MAXDISTANCE = 0x4e2;

		public static readonly uint ECHECKPOSITIONLAG = 0x4b7;
		public static readonly uint MAXPOSITIONLAG = 0x4b8;

		public static readonly uint MASTERVALUEREFERENCE = 0x7da;

		public static readonly uint FILTERDEPTHPOS_LEGACY = 0x7e4;
		public static readonly uint FILTERDEPTHVEL_LEGACY = 0x7e5;

		public static readonly uint TIMESHIFT = 0x7e6;

		public static readonly uint FILTERDEPTHPOS = 0x7e7;
		public static readonly uint FILTERDEPTHVEL = 0x7e8;

		public static readonly uint COMM_INCH_DISTANCE = 0xbb8;
		public static readonly uint COMM_INCH_VELOCITY = 0xbb9;
		public static readonly uint COMM_INCH_ACCELERATION = 0xbba;
		public static readonly uint COMM_INCH_DECELERATION = 0xbbb;
		public static readonly uint COMM_INCH_JERK = 0xbbc;
		public static readonly uint COMM_MCRP_PARAM = 0xbbd;
		public static readonly uint COMM_MCWP_VALUE = 0xbbe;

		public static readonly uint SCALINGINCS = 0x1388;
		public static readonly uint SCALINGMOTORTURNS1 = 0x1389;
		public static readonly uint SCALINGMOTORTURNS2 = 0x138a;
		public static readonly uint SCALINGGEAROUTPUT1 = 0x138b;
		public static readonly uint SCALINGGEAROUTPUT2 = 0x138c;
		public static readonly uint SCALINGUNITS = 0x138d;
		public static readonly uint INVERTDIRECTION = 0x138e;
		public static readonly uint ISLINEARMOTOR = 0x138f;
		public static readonly string ISLINEARMOTOR_NAME = "IsLinearMotor"; 
		public static readonly string ISLINEARMOTOR_TYPE = "std:BOOL";
		public static readonly uint SCALINGENCODERTURNS1 = 0x1389;
		public static readonly uint SCALINGENCODERTURNS2 = 0x138a;
		public static readonly uint SCALINGSETTINGSINDRIVE = 0x1392;

		public static readonly uint LOGICALDEVICE = 0x1770;
		
		public static readonly uint NUMBEROFOUTPUTSTANDARDMAPPINGS = 0x1f40;
		public static readonly uint NUMBEROFINPUTSTANDARDMAPPINGS = 0x2134;
		public static readonly uint AUTOMATICMAPPING = 0x2327;

		public static readonly uint ENCODERBITWIDTH = 0x2710;

		public static readonly uint MAXIMUMOUTPUTVELOCITYINT = 0x2774;
		public static readonly uint MAXIMUMOUTPUTVELOCITYTU = 0x2775;
		public static readonly uint MINIMUMOUTPUTVELOCITYINT = 0x2776;
		public static readonly uint MINIMUMOUTPUTVELOCITYTU = 0x2777;
		public static readonly uint ZEROVELOCITYINT = 0x2778;

		public static readonly uint DIRECTIONINVERTED = 0x2779;

		public static readonly uint KP = 0x27d8;

		public static readonly uint MAXFOLLOWINGERROR = 0x27da;
		public static readonly uint ENABLEFOLLOWINGERRORCHECK = 0x27db;

		public static readonly uint PARTVELOCITYPILOTCONTROL = 0x27dc;

		public static readonly uint DEADTIME = 0x27dd;

		/// <summary>
		/// Calculate greatest common divisor.
		/// </summary>
		private static long GreatestCommonDivisor(long u, long v)
		{
			// Euclid's algorithm on absolute values, so the result is never negative. Example
			// (-12, 18): u=12, v=18, then u=6, v=12, then u=0, v=6, which returns 6. Math.Abs
			// throws OverflowException for long.MinValue.
			u = Math.Abs(u);
			v = Math.Abs(v);

			while (u > 0)
			{
				long t = u;
				u = v % u;
				v = t;
			}

			// If u starts at zero the loop is skipped and |v| is returned, so (0, 0) gives 0.
			return v;
		}
		/// <summary>
		/// Reduce (u/v) to (a/b) by dividing both by their greatest common divisor.
		/// </summary>
		public static void MakeProperFraction(long lInU, long lInV, out long lOutU, out long lOutV)
		{
			// Example (-6, 4): the divisor is 2 and the result is -3/2; each sign stays on the
			// part where it was.
			long lGD = GreatestCommonDivisor(lInU, lInV);

			if (lInU < 0 && lInV < 0)
			{
				// A negative divisor fails the next test, so a pair of negatives is returned
				// unreduced, as is a pair of zeros. With exactly one zero, (0, 5) gives 0/1 and
				// (5, 0) gives 1/0.
				lGD *= -1;
			}

			if (lGD > 0)
			{
				lOutU = lInU / lGD;
				lOutV = lInV / lGD;
			}
			else // if both parameters are zero or both are negative
			{
				lOutU = lInU;
				lOutV = lInV;
			}
		}

		/// <summary>
		/// Create the ratio from units to motor increments depending on the type of drive and on the sample period
		/// </summary>
		public static void CreateRatioTechUnitsDrive(long lScalingIncs, long lMotorTurns1, long lMotorTurns2, long lGearOutputTurns1, long lGearOutputTurns2, long lUnitsInApplication, bool bInvertDirection, double dPeriod, bool bModuloDoneByDrive, out long dwRatioTechUnitsNum, out long iRatioTechUnitsDenom)
		{
			// use: a/b * c/d = a*c/b*d
			long dwNum = lMotorTurns1 * lGearOutputTurns1 * lUnitsInApplication * (bInvertDirection ? -1 : 1);
			// Example: 4096 increments per motor turn, 1:1 motor and gear turns and 360 units give
			// 360/4096, which reduces to 45/512; inverting the direction negates the numerator.
			long dwDenom = lScalingIncs * lMotorTurns2 * lGearOutputTurns2;
			MakeProperFraction(dwNum, dwDenom, out dwRatioTechUnitsNum, out iRatioTechUnitsDenom);

			long lDenomDiv = (long)1;
			long lPeriodInt = 0;
			double dPeriodFractPart = dPeriod;
			double dEps = 1E-14;

			// Any exception in the period step is swallowed; the reduced ratio is already assigned
			// above, so the outputs keep the values they had when it was thrown.
			try
			{
				// Turns the period into the fraction lPeriodInt/lDenomDiv: the integer part goes
				// into lPeriodInt and each loop pass shifts one more decimal digit into it while
				// lDenomDiv gains a factor of ten. dEps absorbs floating-point error in each
				// floor.
				lPeriodInt = Convert.ToInt64(Math.Floor(dPeriod + dEps));
				dPeriodFractPart = dPeriod - Math.Floor(dPeriod + dEps);
				// Scales the tolerance to the size of the period; for 2.5, floor(log10 2.5)+1 = 1,
				// so dEps becomes 1e-13.
				dEps *= Math.Pow(10, Math.Floor(Math.Log10(dPeriod)) + 1);
				// Trace for 2.5: integer part 2 and fraction 0.5; one pass gives lPeriodInt 25,
				// lDenomDiv 10 and fraction 0, and the loop stops. An integer period skips the
				// loop and leaves lDenomDiv at 1.
				while (dPeriodFractPart > dEps && dPeriodFractPart < 1 - dEps && lDenomDiv < 10000000000)
				{
					dPeriodFractPart *= 10;
					lPeriodInt = lPeriodInt * 10 + Convert.ToInt64(Math.Floor(dPeriodFractPart + dEps));
					dPeriodFractPart -= Math.Floor(dPeriodFractPart + dEps);
					lDenomDiv *= 10;
					dEps *= 10;
				}
				if (lDenomDiv >= 10000000000)
				{
					// A period that does not end within ten decimal places keeps only the reduced
					// ratio computed above.
					return;
				}
				long lDividend;
				long lQuotient;
				// For 2.5, 25/10 reduces to 5/2, so lQuotient is 2, the denominator of the period
				// as a reduced fraction.
				MakeProperFraction(lPeriodInt, lDenomDiv, out lDividend, out lQuotient);
				long lDenom, lRemainder;
				long lNum;
				// lRemainder is lQuotient divided by its common divisor with the ratio's
				// denominator. Multiplying both parts by it keeps the ratio's value but makes the
				// denominator their least common multiple. Example: denominator 3 with period 2.5
				// gives factor 2 and denominator 6; with denominator 4 the factor is 1 and nothing
				// changes. An integer period gives lQuotient 1 and leaves the ratio as it is.
				MakeProperFraction(iRatioTechUnitsDenom, lQuotient, out lDenom, out lRemainder);
				lNum = dwRatioTechUnitsNum * lRemainder;
				iRatioTechUnitsDenom = (long)iRatioTechUnitsDenom * lRemainder;
				dwRatioTechUnitsNum = lNum;
			}
			catch
			{
			}
		}
	}

	#endregion
}
