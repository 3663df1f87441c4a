/*
 * Edits a SoftMotion drive's identification, axis type, software limits or position period, master
 * value reference, time shift and filter depths, all kept in the connector's host parameter set.
 * ReadParams copies stored values into the controls, and every control change runs _ehDataChanged,
 * which writes them all back; the shared _bUpdatingData flag stops these two from triggering each
 * other. After each pass the inputs are validated, the linear or rotary settings group is shown,
 * and the embedded OnlineControl gets the current period, limits and axis type. The write button
 * sends time shift and filter depths straight to the running application as online variables.
 */
namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	using _3S.ElreVia.Core;
	using _3S.ElreVia.Core.LanguageModel;
	using _3S.ElreVia.Core.Online;
	using _3S.ElreVia.Core.OnlineHelp;
	using _3S.ElreVia.DeviceObject;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Globalization;
	using System.Windows.Forms;

	[AssociatedOnlineHelpTopicAttribute("elrevia_softmotion.chm::/_sm_edt_drive_logical_general.htm")]
	internal class LogicPage : UserControl, ISMEditorPage
	{
		#region variables

		private IContainer components;
		private ISMDeviceContext m_smc;
		private ErrorProvider epSWLimitNeg;
		private ErrorProvider epSWLimitPos;
		private ErrorProvider epPositionPeriod;
		private ErrorProvider epID;
		/// <summary>
		/// Set while values move between controls and parameters, so control events raised by those
		/// assignments return early instead of writing back or reading again.
		/// </summary>
		private bool _bUpdatingData;
		private GroupBox gbIdentification;
		private Label label1;
		private TextBox tbID;
		private GroupBox gbAxisType;
		private GroupBox gbLinearSettings;
		private Label label4;
		private Label label2;
		private TextBox tbSWLimitPos;
		private TextBox tbSWLimitNeg;
		private RadioButton rbLinear;
		private RadioButton rbRotary;
		private GroupBox gbRotarySettings;
		private Label label6;
		private TextBox tbPositionPeriod;
		private GroupBox gbMasterReference;
		private RadioButton rbValueRefSet;
		private RadioButton rbValueRefAct;
		private GroupBox groupBox1;
		private NumericUpDown numTimeshift;
		private Label label5;
		private GroupBox groupBox2;
		private Label label8;
		private Label label7;
		private Label label9;
		private NumericUpDown numFilterPos;
		private Label label10;
		private NumericUpDown numFilterVel;
		private Label label11;
		private Button butWriteValues;
		private OnlineControl oc;
		/// <summary>
		/// Mirrors IsHidden: true suspends the online control's watches and false resumes them.
		/// </summary>
		private bool m_bIsHidden;

		#endregion

		#region initialization

		public LogicPage(ISMDeviceContext smc)
		{
			this.InitializeComponent();

			m_smc = smc;

			// The handler is subscribed before Initialize, so it is in place for the first login.
			// It copies what the fields hold at that moment into the online control.
			this.oc.AfterLogin+=new OnlineControl.AppStateEventHandler(delegate(object sender, System.EventArgs e)
			{
				//update the UI with entered values (could have been changed offline)
				this.oc.RotaryPeriod = this.tbPositionPeriod.Text;
				this.oc.LinearStartPos = this.tbSWLimitNeg.Text;
				this.oc.LinearEndPos = this.tbSWLimitPos.Text;
				this.oc.ShowLinearDrive = this.rbLinear.Checked;
				this.oc.ShowRotaryDrive = this.rbRotary.Checked;
			});
			this.oc.Initialize(m_smc, true);
			m_bIsHidden = false;
			// The page starts out visible, so watches are resumed here.
			UpdateWatchState(m_bIsHidden);
		}

		public void WriteValues(object sender, EventArgs e)
		{
			// Watchvars must be created in a new array every time, 
			// because ToMiniDumpAction for every watch made from a Template returns the same string (colliding offsets) and the dump is invalid
			IOnlineVarRef[] wvWatches = new IOnlineVarRef[3];
			IDeviceObject device = m_smc.GetDevice(false);
			// Nothing is written without a device or when the application GUID is empty.
			if (device != null)
			{
				string strPrefix = device.MetaObject.Name + ".";
				System.Guid gApp = m_smc.GetAppGuid();
				if (gApp != System.Guid.Empty)
				{
					IVarRef vr = null;
					try 
					{
						vr = VarReferenceHelper.GetVarReference(m_smc, strPrefix + "fTimeShiftCycles");
						wvWatches[0] = APEnvironment.OnlineMgr.CreateWatch(vr);
						wvWatches[0].PreparedValue = (double)numTimeshift.Value;

						// V4.11 feature: exact filter depth
						bool bUseLREALForFilterDepth = (APEnvironment.SoftMotionProfileMgr.CurrentVersion ?? new Version(0, 0, 0, 0)) >= new Version(4, 11, 0, 0);

						vr = VarReferenceHelper.GetVarReference(m_smc, strPrefix + "usiFilterDepthPosition");
						wvWatches[1] = APEnvironment.OnlineMgr.CreateWatch(vr);
						wvWatches[1].PreparedValue = CvtFilterDepth(bUseLREALForFilterDepth, numFilterPos.Value);

						vr = VarReferenceHelper.GetVarReference(m_smc, strPrefix + "usiFilterDepthVelocity");
						wvWatches[2] = APEnvironment.OnlineMgr.CreateWatch(vr);
						wvWatches[2].PreparedValue = CvtFilterDepth(bUseLREALForFilterDepth, numFilterVel.Value);

						// All three variables go out in one write call. Any failure in lookup,
						// watch creation or writing is swallowed, so the button gives no feedback.
						APEnvironment.OnlineMgr.GetApplication(gApp).WriteVariables(wvWatches);
					} 
					catch
					{
					}
				}
			}
		}
		#endregion initialization

		#region dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The error providers were created with components, so they are released here too.
			if( disposing && components!=null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion dispose

		#region implementation

		public void BeforeLogin()
		{
		}

		/// <summary>
		/// is called after the user login to the device
		/// </summary>
		public void AfterLogin()
		{
		}

		public void BeforeLogout()
		{
		}

		public void ReadParams()
		{
			object simpleValue;
			TypeClass maxDataType;
			// Skipped while an update is already running or when there is no connector editor
			// frame.
			if(!this._bUpdatingData && m_smc.GetConnectorEditorFrame()!=null)
			{
				this._bUpdatingData = true;
				IParameterSet parameterSet = m_smc.GetConnector(false).HostParameterSet;
				IConverterFromIEC2 converterFromIEC = (IConverterFromIEC2)APEnvironment.LanguageModelMgr.GetConverterFromIEC();
				try
				{
					this.tbID.Text = parameterSet.GetParameter((long)DeviceParameter.DRIVEID).Value;
		
					converterFromIEC.GetInteger(parameterSet.GetParameter((long)DeviceParameter.MOVEMENTTYPE).Value, out simpleValue, out maxDataType);
					long iMovementType = long.Parse(simpleValue.ToString());
					// A MOVEMENTTYPE of 0 checks rbRotary and 1 checks rbLinear; any other value
					// leaves both unchecked.
					this.rbRotary.Checked = iMovementType == 0;
					this.rbLinear.Checked = iMovementType == 1;

					this.tbSWLimitNeg.Text = parameterSet.GetParameter((long)DeviceParameter.SWLIMITNEGATIVE).Value;
					this.tbSWLimitPos.Text = parameterSet.GetParameter((long)DeviceParameter.SWLIMITPOSITIVE).Value;

					this.tbPositionPeriod.Text = parameterSet.GetParameter((long)DeviceParameter.POSITIONPERIOD).Value;

					converterFromIEC.GetInteger(parameterSet.GetParameter((long)DeviceParameter.MASTERVALUEREFERENCE).Value, out simpleValue, out maxDataType);
					long iVRef = long.Parse(simpleValue.ToString());
					// A value of 0 checks rbValueRefSet and 1 checks rbValueRefAct; any other
					// value leaves both unchecked.
					this.rbValueRefSet.Checked = iVRef == 0;
					this.rbValueRefAct.Checked = iVRef == 1;

					// Assigning a NumericUpDown value outside its Minimum/Maximum range throws,
					// and the catch below then skips every later assignment in this block.
					numFilterPos.Value = ReadFilterDepth(parameterSet, DeviceParameter.FILTERDEPTHPOS, DeviceParameter.FILTERDEPTHPOS_LEGACY, converterFromIEC);
					numFilterVel.Value = ReadFilterDepth(parameterSet, DeviceParameter.FILTERDEPTHVEL, DeviceParameter.FILTERDEPTHVEL_LEGACY, converterFromIEC);
					numTimeshift.Value = (decimal)ParseReal(converterFromIEC, parameterSet.GetParameter((long)DeviceParameter.TIMESHIFT).Value);
				} 
				catch 
				{
				}
				// The flag is cleared outside the try, so a failed read never leaves the page
				// ignoring later edits.
				this._bUpdatingData = false;
				this.CheckIfInputsCorrect();
				this.HidePassiveElements();

				// The online control gets the values as they are shown, even if the read above
				// stopped part way.
				this.oc.RotaryPeriod = this.tbPositionPeriod.Text;
				this.oc.LinearStartPos = this.tbSWLimitNeg.Text;
				this.oc.LinearEndPos = this.tbSWLimitPos.Text;
				this.oc.ShowLinearDrive = this.rbLinear.Checked;
				this.oc.ShowRotaryDrive = this.rbRotary.Checked;
			}
		}

		/// <summary>
		/// Parses an IEC literal with LREAL as the expected type and widens the number to double,
		/// whatever numeric type the converter reports. Type classes other than those listed give
		/// 0.0, as do virtual values of other runtime types.
		/// </summary>
		private static double ParseReal(IConverterFromIEC2 conv, string stValue)
		{
			object simpleValue; TypeClass typeClass;
			conv.GetLiteralValue(stValue, out simpleValue, out typeClass, TypeClass.TC_LREAL);
			switch (typeClass)
			{	
				case TypeClass.TC_LREAL:
					return (double) simpleValue;
				case TypeClass.TC_REAL:
					return (float) simpleValue;
				case TypeClass.TC_VIRTUAL:
					if (simpleValue is long) return (long) simpleValue ;
					else if (simpleValue is UInt64) return (UInt64) simpleValue;
					else if (simpleValue is double) return (double) simpleValue;
					else if (simpleValue is float) return (float) simpleValue;
					else return 0.0;
				default:
					return 0.0;
			}
		}

		/// <summary>
		/// Runs for every text, radio and numeric change and writes every field to the connector,
		/// not just the one that changed. Text is stored exactly as typed, because validation only
		/// runs afterwards and does not block the write.
		/// </summary>
		private void _ehDataChanged(object sender, EventArgs e)
		{
			if(!this._bUpdatingData)
			{
				this._bUpdatingData = true;
				IConverterToIEC converterToIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.EDITOR);
				IConnector connector = m_smc.GetConnector(true);
				if(connector != null)
				{
					try 
					{
						connector.HostParameterSet.GetParameter((long)DeviceParameter.DRIVEID).Value = this.tbID.Text;
						// Rotary is stored as "0" and anything else as "1", matching how
						// ReadParams reads it back.
						connector.HostParameterSet.GetParameter((long)DeviceParameter.MOVEMENTTYPE).Value = rbRotary.Checked ? "0" : "1";

						connector.HostParameterSet.GetParameter((long)DeviceParameter.SWLIMITNEGATIVE).Value = this.tbSWLimitNeg.Text;
						connector.HostParameterSet.GetParameter((long)DeviceParameter.SWLIMITPOSITIVE).Value = this.tbSWLimitPos.Text;
						connector.HostParameterSet.GetParameter((long)DeviceParameter.POSITIONPERIOD).Value = this.tbPositionPeriod.Text;

						connector.HostParameterSet.GetParameter((long)DeviceParameter.MASTERVALUEREFERENCE).Value = rbValueRefAct.Checked ? "1" : "0";
						// Time shift is stored as an LREAL literal made by the editor-mode
						// converter.
						connector.HostParameterSet.GetParameter((long)DeviceParameter.TIMESHIFT).Value = converterToIEC.GetLiteralText(
							(double)numTimeshift.Value, TypeClass.TC_LREAL);

						WriteFilterDepth(connector.HostParameterSet, DeviceParameter.FILTERDEPTHPOS, DeviceParameter.FILTERDEPTHPOS_LEGACY, numFilterPos.Value, converterToIEC);
						WriteFilterDepth(connector.HostParameterSet, DeviceParameter.FILTERDEPTHVEL, DeviceParameter.FILTERDEPTHVEL_LEGACY, numFilterVel.Value, converterToIEC);

					}
					catch
					{
					}
				}
				else
				{
					// Without an editable connector the edit is discarded. The flag is cleared
					// first so ReadParams is allowed to run and restore the controls from the
					// stored parameters.
					this._bUpdatingData = false;
					this.ReadParams();
				}
				this._bUpdatingData = false;
				this.CheckIfInputsCorrect();
				this.HidePassiveElements();
			}
		}

		/// <summary>
		/// Returns the new parameter's value when it exists and is non-zero, otherwise the legacy
		/// integer parameter. A stored zero also falls back: a new value of "0.0" with a legacy
		/// value of "4" returns 4.
		/// </summary>
		private static decimal ReadFilterDepth(IParameterSet ps, long lParamId, long lParamId_legacy, IConverterFromIEC2 conv)
		{
			decimal vReal = 0;
			if (ps.Contains(lParamId))
			{
				vReal = (decimal) ParseReal(conv, ps.GetParameter(lParamId).Value);
			}

			if (vReal == 0)
			{
				// fall back to legacy
				object simpleValue; TypeClass maxDataType;
				conv.GetInteger(ps.GetParameter(lParamId_legacy).Value, out simpleValue, out maxDataType);
				return long.Parse(simpleValue.ToString());
			}

			return vReal;
		}

		/// <summary>
		/// True gives the exact double. False adds 0.5 and clamps to 0..15 before the cast to
		/// ushort, which truncates, so the result is rounded half up. Examples: 3.4 becomes 3.9 and
		/// then 3, 7.5 becomes 8, 20 becomes 15, and -3 becomes 0.
		/// </summary>
		private static object CvtFilterDepth(bool bUseLREAL, decimal value)
		{
			if (bUseLREAL)
			{
				return (double)value;
			}
			else 
			{
				return (ushort)Math.Max(0, Math.Min(value + 0.5m, 15));
			}
		}

		/// <summary>
		/// Where the device has the new parameter, it gets the exact LREAL literal. The legacy
		/// parameter is always overwritten with the rounded 0..15 integer, so both follow the same
		/// UI value.
		/// </summary>
		private static void WriteFilterDepth(IParameterSet ps, long lParamId, long lParamId_legacy, decimal value, IConverterToIEC conv)
		{
			if (ps.Contains(lParamId))
			{
				ps.GetParameter(lParamId).Value = conv.GetLiteralText(CvtFilterDepth(true, value), TypeClass.TC_LREAL);
			}

			ps.GetParameter(lParamId_legacy).Value = CvtFilterDepth(false, value).ToString();
		}

		/// <summary>
		/// Marks each bad field through its error provider and returns whether all fields passed.
		/// The callers in this class use it only for these marks.
		/// </summary>
		private bool CheckIfInputsCorrect() 
		{
			bool bInputsCorrect = true;
			double rTempNeg = 0.0;
			double rTempPos = 0.0;
			CultureInfo currentCulture = new CultureInfo("en-US");
			TypeClass simpleType;
			object simpleValue;
			IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

			rTempNeg = General.CheckREALSetEP(this.epSWLimitNeg, this.tbSWLimitNeg, this.tbSWLimitNeg.Text, true, true, true, ref bInputsCorrect);
			rTempPos = General.CheckREALSetEP(this.epSWLimitPos, this.tbSWLimitPos, this.tbSWLimitPos.Text, true, true, true, ref bInputsCorrect);
			// The order check runs only when both limits parsed without an error of their own, and
			// it then marks both fields. For example, limits of -10 and 5 pass, but 5 and -10
			// fail.
			if(rTempNeg > rTempPos && this.epSWLimitNeg.GetError(this.tbSWLimitNeg) == "" && this.epSWLimitPos.GetError(this.tbSWLimitPos) == "")
			{
				bInputsCorrect = false;
				this.epSWLimitNeg.SetError(this.tbSWLimitNeg, Strings.NegativeValueLessPositive);
				this.epSWLimitPos.SetError(this.tbSWLimitPos, Strings.NegativeValueLessPositive);
			} 
			// The position period's parsed value is dropped; only its error mark and the shared
			// flag count.
			General.CheckREALSetEP(this.epPositionPeriod, this.tbPositionPeriod, this.tbPositionPeriod.Text, true, false, false, ref bInputsCorrect);

			try
			{
				// The ID only has to parse as an IEC integer; a converter exception marks it as
				// wrong.
				converterFromIEC.GetInteger(this.tbID.Text, out simpleValue, out simpleType);
				this.epID.SetError(this.tbID,null);
			}
			catch
			{
				bInputsCorrect = false;
				this.epID.SetError(this.tbID, Strings.NoCorrectIDValue);
			}

			return bInputsCorrect;

		}

		private void HidePassiveElements()
		{
			// Linear shows the limits group; any other state shows the period group.
			if (this.rbLinear.Checked)
			{
				this.gbLinearSettings.Visible = true;
				this.gbRotarySettings.Visible = false;
			}
			else
			{
				this.gbLinearSettings.Visible = false;
				this.gbRotarySettings.Visible = true;
			}
			this.oc.ShowLinearDrive = rbLinear.Checked;
			this.oc.ShowRotaryDrive = rbRotary.Checked;
		}
		#endregion implementation

		#region designer

		/// <summary>
		/// Every input's change event is wired to _ehDataChanged, and the button's click is wired
		/// to WriteValues.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogicPage));
			this.epSWLimitNeg = new System.Windows.Forms.ErrorProvider(this.components);
			this.tbSWLimitNeg = new System.Windows.Forms.TextBox();
			this.epSWLimitPos = new System.Windows.Forms.ErrorProvider(this.components);
			this.tbSWLimitPos = new System.Windows.Forms.TextBox();
			this.tbID = new System.Windows.Forms.TextBox();
			this.epPositionPeriod = new System.Windows.Forms.ErrorProvider(this.components);
			this.epID = new System.Windows.Forms.ErrorProvider(this.components);
			this.oc = new OnlineControl();
			this.gbIdentification = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.gbAxisType = new System.Windows.Forms.GroupBox();
			this.gbLinearSettings = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.rbLinear = new System.Windows.Forms.RadioButton();
			this.rbRotary = new System.Windows.Forms.RadioButton();
			this.gbRotarySettings = new System.Windows.Forms.GroupBox();
			this.label6 = new System.Windows.Forms.Label();
			this.tbPositionPeriod = new System.Windows.Forms.TextBox();
			this.gbMasterReference = new System.Windows.Forms.GroupBox();
			this.rbValueRefAct = new System.Windows.Forms.RadioButton();
			this.rbValueRefSet = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label7 = new System.Windows.Forms.Label();
			this.numTimeshift = new System.Windows.Forms.NumericUpDown();
			this.label5 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label10 = new System.Windows.Forms.Label();
			this.numFilterVel = new System.Windows.Forms.NumericUpDown();
			this.label11 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.numFilterPos = new System.Windows.Forms.NumericUpDown();
			this.label8 = new System.Windows.Forms.Label();
			this.butWriteValues = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.epSWLimitNeg)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.epSWLimitPos)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.epPositionPeriod)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.epID)).BeginInit();
			this.gbIdentification.SuspendLayout();
			this.gbAxisType.SuspendLayout();
			this.gbLinearSettings.SuspendLayout();
			this.gbRotarySettings.SuspendLayout();
			this.gbMasterReference.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numTimeshift)).BeginInit();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numFilterVel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numFilterPos)).BeginInit();
			this.SuspendLayout();
			// 
			// epSWLimitNeg
			// 
			this.epSWLimitNeg.ContainerControl = this;
			this.epSWLimitNeg.SetIconAlignment(this.tbSWLimitNeg, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tbSWLimitNeg.IconAlignment"))));
			resources.ApplyResources(this.tbSWLimitNeg, "tbSWLimitNeg");
			this.tbSWLimitNeg.Name = "tbSWLimitNeg";
			this.tbSWLimitNeg.TextChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// epSWLimitPos
			// 
			this.epSWLimitPos.ContainerControl = this;
			this.epSWLimitPos.SetIconAlignment(this.tbSWLimitPos, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tbSWLimitPos.IconAlignment"))));
			resources.ApplyResources(this.tbSWLimitPos, "tbSWLimitPos");
			this.tbSWLimitPos.Name = "tbSWLimitPos";
			this.tbSWLimitPos.TextChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// tbID
			// 
			this.epSWLimitPos.SetIconAlignment(this.tbID, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tbID.IconAlignment"))));
			this.epID.SetIconAlignment(this.tbID, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tbID.IconAlignment1"))));
			resources.ApplyResources(this.tbID, "tbID");
			this.tbID.Name = "tbID";
			this.tbID.TextChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// epPositionPeriod
			// 
			this.epPositionPeriod.ContainerControl = this;
			// 
			// epID
			// 
			this.epID.ContainerControl = this;
			// 
			// oc
			// 
			resources.ApplyResources(this.oc, "oc");
			this.oc.Name = "oc";
			// 
			// gbIdentification
			// 
			this.gbIdentification.Controls.Add(this.label1);
			this.gbIdentification.Controls.Add(this.tbID);
			resources.ApplyResources(this.gbIdentification, "gbIdentification");
			this.gbIdentification.Name = "gbIdentification";
			this.gbIdentification.TabStop = false;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// gbAxisType
			// 
			this.gbAxisType.Controls.Add(this.gbLinearSettings);
			this.gbAxisType.Controls.Add(this.rbLinear);
			this.gbAxisType.Controls.Add(this.rbRotary);
			this.gbAxisType.Controls.Add(this.gbRotarySettings);
			resources.ApplyResources(this.gbAxisType, "gbAxisType");
			this.gbAxisType.Name = "gbAxisType";
			this.gbAxisType.TabStop = false;
			// 
			// gbLinearSettings
			// 
			this.gbLinearSettings.Controls.Add(this.label4);
			this.gbLinearSettings.Controls.Add(this.label2);
			this.gbLinearSettings.Controls.Add(this.tbSWLimitPos);
			this.gbLinearSettings.Controls.Add(this.tbSWLimitNeg);
			resources.ApplyResources(this.gbLinearSettings, "gbLinearSettings");
			this.gbLinearSettings.Name = "gbLinearSettings";
			this.gbLinearSettings.TabStop = false;
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// rbLinear
			// 
			resources.ApplyResources(this.rbLinear, "rbLinear");
			this.rbLinear.Name = "rbLinear";
			this.rbLinear.CheckedChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// rbRotary
			// 
			resources.ApplyResources(this.rbRotary, "rbRotary");
			this.rbRotary.Name = "rbRotary";
			this.rbRotary.CheckedChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// gbRotarySettings
			// 
			this.gbRotarySettings.Controls.Add(this.label6);
			this.gbRotarySettings.Controls.Add(this.tbPositionPeriod);
			resources.ApplyResources(this.gbRotarySettings, "gbRotarySettings");
			this.gbRotarySettings.Name = "gbRotarySettings";
			this.gbRotarySettings.TabStop = false;
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// tbPositionPeriod
			// 
			resources.ApplyResources(this.tbPositionPeriod, "tbPositionPeriod");
			this.tbPositionPeriod.Name = "tbPositionPeriod";
			this.tbPositionPeriod.TextChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// gbMasterReference
			// 
			this.gbMasterReference.Controls.Add(this.rbValueRefAct);
			this.gbMasterReference.Controls.Add(this.rbValueRefSet);
			resources.ApplyResources(this.gbMasterReference, "gbMasterReference");
			this.gbMasterReference.Name = "gbMasterReference";
			this.gbMasterReference.TabStop = false;
			// 
			// rbValueRefAct
			// 
			resources.ApplyResources(this.rbValueRefAct, "rbValueRefAct");
			this.rbValueRefAct.Name = "rbValueRefAct";
			this.rbValueRefAct.CheckedChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// rbValueRefSet
			// 
			resources.ApplyResources(this.rbValueRefSet, "rbValueRefSet");
			this.rbValueRefSet.Name = "rbValueRefSet";
			this.rbValueRefSet.CheckedChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label7);
			this.groupBox1.Controls.Add(this.numTimeshift);
			this.groupBox1.Controls.Add(this.label5);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// numTimeshift
			// 
			this.numTimeshift.DecimalPlaces = 1;
			resources.ApplyResources(this.numTimeshift, "numTimeshift");
			this.numTimeshift.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            65536});
			this.numTimeshift.Name = "numTimeshift";
			this.numTimeshift.ValueChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.label10);
			this.groupBox2.Controls.Add(this.numFilterVel);
			this.groupBox2.Controls.Add(this.label11);
			this.groupBox2.Controls.Add(this.label9);
			this.groupBox2.Controls.Add(this.numFilterPos);
			this.groupBox2.Controls.Add(this.label8);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// numFilterVel
			// 
			this.numFilterVel.DecimalPlaces = 1;
			resources.ApplyResources(this.numFilterVel, "numFilterVel");
			this.numFilterVel.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            65536});
			this.numFilterVel.Name = "numFilterVel";
			this.numFilterVel.ValueChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// numFilterPos
			// 
			this.numFilterPos.DecimalPlaces = 1;
			resources.ApplyResources(this.numFilterPos, "numFilterPos");
			this.numFilterPos.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            65536});
			this.numFilterPos.Name = "numFilterPos";
			this.numFilterPos.ValueChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// butWriteValues
			// 
			resources.ApplyResources(this.butWriteValues, "butWriteValues");
			this.butWriteValues.Name = "butWriteValues";
			this.butWriteValues.UseVisualStyleBackColor = true;
			this.butWriteValues.Click += new System.EventHandler(this.WriteValues);
			// 
			// LogicPage
			// 
			this.Controls.Add(this.butWriteValues);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.gbMasterReference);
			this.Controls.Add(this.gbAxisType);
			this.Controls.Add(this.gbIdentification);
			this.Controls.Add(this.oc);
			resources.ApplyResources(this, "$this");
			this.Name = "LogicPage";
			((System.ComponentModel.ISupportInitialize)(this.epSWLimitNeg)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.epSWLimitPos)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.epPositionPeriod)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.epID)).EndInit();
			this.gbIdentification.ResumeLayout(false);
			this.gbIdentification.PerformLayout();
			this.gbAxisType.ResumeLayout(false);
			this.gbLinearSettings.ResumeLayout(false);
			this.gbLinearSettings.PerformLayout();
			this.gbRotarySettings.ResumeLayout(false);
			this.gbRotarySettings.PerformLayout();
			this.gbMasterReference.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numTimeshift)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numFilterVel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numFilterPos)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion designer
		#region ISMEditorPage Member

		public Control Control
		{
			get { return this; }
		}

		public Icon Icon
		{
			get { return null; }
		}

		public string PageName
		{
			get { return Strings.LogicPageName; }
		}

		public string PageIdentifier
		{
			get { return "SM_Logic"; }
		}

		public IList<Control> OnlineModeExcludeList
		{
			get
			{
				// Builds a new array on each call, holding the write button and the three numeric
				// inputs that WriteValues sends.
				return new Control[] { this.butWriteValues, this.numFilterPos, this.numFilterVel, this.numTimeshift };
			}
		}

		public bool IsOnline
		{
			set 
			{
				// Only the write button follows the online state.
				this.butWriteValues.Enabled = value;
			}
		}

		public bool HasOnlineMode
		{
			get { return false; }
		}

		public bool IsHidden
		{
			get
			{
				return m_bIsHidden;
			}
			set
			{	
				m_bIsHidden = value;
				// Watches are suspended while the page is hidden and resumed when it is shown
				// again.
				UpdateWatchState(m_bIsHidden);
			}
		}

		private void UpdateWatchState(bool bIsHidden)
		{
			if (bIsHidden)
			{
				oc.SuspendWatches();
			}
			else
			{
				oc.ResumeWatches();
			}
		}

		#endregion
	}
}
