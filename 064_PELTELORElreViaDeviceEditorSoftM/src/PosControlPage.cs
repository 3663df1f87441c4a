/*
 * Shows a drive's position-control loop and velocity-scaling parameters on an editor page and
 * keeps them in sync with the host parameter set of the device's connector. ReadParams copies the
 * stored values into the controls. Every user edit fires _ehDataChanged, which writes all fields
 * back in one pass. Both paths end in CheckIfInputsCorrect, which marks bad fields with error
 * providers. The shared _bUpdatingData flag stops control events raised by these assignments from
 * starting a nested read or write; the constructor only fills the bit-width choices, so ReadParams
 * must be called to load values.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;

using _3S.ElreVia.Core;
using _3S.ElreVia.ElreViaPluginIntegration;
using _3S.ElreVia.Core.CmdMgmt;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.Core.Menu;

using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Core.LanguageModel;


using System.Drawing.Printing;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
	[AssociatedOnlineHelpTopic("elrevia_softmotion.chm::/_sm_edt_drive_poscontrol_position_control_loop.htm")]
	internal class PosControlPage : UserControl, ISMEditorPage, IEditorPage, IEditorPageAppearance
	{		
		private System.Windows.Forms.GroupBox gbPositionControlLoop;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// ReadParams fetches the connector with false and _ehDataChanged with true; on the write
		/// path a null connector makes the page reload instead of writing.
		/// </summary>
		private ISMDeviceContext m_smc;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox tbMaxFollowingError;
		private System.Windows.Forms.GroupBox gbVelocityScaling;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.TextBox tbMinOutVelTU;
		private System.Windows.Forms.TextBox tbMaxOutVelTU;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.TextBox tbMinOutVelInt;
		private System.Windows.Forms.TextBox tbZeroOutVelInt;
		private System.Windows.Forms.TextBox tbMaxOutVelInt;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.CheckBox cbInvertDirection;
		private System.Windows.Forms.ErrorProvider epMaxFollowingError;
		private System.Windows.Forms.ErrorProvider epKp;
		private System.Windows.Forms.ErrorProvider epMinOutVelTU;
		private System.Windows.Forms.ErrorProvider epMaxOutVelTU;
		private System.Windows.Forms.ErrorProvider epMinOutVelInt;
		private System.Windows.Forms.ErrorProvider epZeroOutVelInt;
		private System.Windows.Forms.ErrorProvider epMaxOutVelInt;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.ComboBox cbBitWidth;
		private System.Windows.Forms.CheckBox cbEnableFollowErrorCheck;
		private System.Windows.Forms.TextBox tbKp;
		/// <summary>
		/// Re-entry guard: true while controls are being filled or parameters written, so change
		/// events raised meanwhile return at once.
		/// </summary>
		private bool _bUpdatingData;
		private System.Windows.Forms.TextBox tbDeadTime;
		private System.Windows.Forms.ErrorProvider epDeadTime;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.TextBox tbPartVelocityPilotControl;
		private System.Windows.Forms.ErrorProvider epPartVelocityPilotControl;
		private System.Windows.Forms.Label label19;

        public PosControlPage( ISMDeviceContext smc )
		{
			m_smc = smc;
			InitializeComponent ();
			// ReadParams selects by FindString, a prefix match in this order; a stored "24"
			// selects index 1, and a value matching no item gives -1, which clears the selection.
			cbBitWidth.Items.AddRange( new object[] { "16", "24", "32" } );
        }

		/// <summary>
		/// The components container owns the error providers and the tooltip, so disposing it
		/// releases them.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose (disposing);
		}

		/// <summary>
		/// Returns without effect if an update is already running. An exception anywhere in the try
		/// ends filling at that point, and later controls keep their earlier contents.
		/// </summary>
		public void ReadParams()
		{
            // avoid data validation stuff during update
            if (_bUpdatingData == false)
            {
                _bUpdatingData = true;

                IConnector con = m_smc.GetConnector(false);

                CultureInfo uic = new CultureInfo("en-US");

                IConverterToIEC conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);

                try
                {
                    tbKp.Text = (con.HostParameterSet.GetParameter((long)DeviceParameter.KP) as IDataElement).Value;
                    tbMaxFollowingError.Text = (con.HostParameterSet.GetParameter((long)DeviceParameter.MAXFOLLOWINGERROR) as IDataElement).Value;
                    tbPartVelocityPilotControl.Text = (con.HostParameterSet.GetParameter((long)DeviceParameter.PARTVELOCITYPILOTCONTROL) as IDataElement).Value;
                    // Case-insensitive match: "true" or "TRUE" checks the box, any other text
                    // leaves it unchecked.
                    cbEnableFollowErrorCheck.Checked = (con.HostParameterSet.GetParameter((long)DeviceParameter.ENABLEFOLLOWINGERRORCHECK) as IDataElement).Value.ToUpper().Equals("TRUE");
                    // The following-error box is editable only while its check is on;
                    // CheckIfInputsCorrect likewise skips its validation when off.
                    tbMaxFollowingError.Enabled = cbEnableFollowErrorCheck.Checked;

                    cbBitWidth.SelectedIndex = cbBitWidth.FindString((con.HostParameterSet.GetParameter((long)DeviceParameter.ENCODERBITWIDTH) as IDataElement).Value);

                    tbMaxOutVelInt.Text = (con.HostParameterSet.GetParameter((long)DeviceParameter.MAXIMUMOUTPUTVELOCITYINT) as IDataElement).Value;
                    tbMaxOutVelTU.Text = (con.HostParameterSet.GetParameter((long)DeviceParameter.MAXIMUMOUTPUTVELOCITYTU) as IDataElement).Value;
                    tbMinOutVelInt.Text = (con.HostParameterSet.GetParameter((long)DeviceParameter.MINIMUMOUTPUTVELOCITYINT) as IDataElement).Value;
                    tbMinOutVelTU.Text = (con.HostParameterSet.GetParameter((long)DeviceParameter.MINIMUMOUTPUTVELOCITYTU) as IDataElement).Value;
                    tbZeroOutVelInt.Text = (con.HostParameterSet.GetParameter((long)DeviceParameter.ZEROVELOCITYINT) as IDataElement).Value;
                    cbInvertDirection.Checked = (con.HostParameterSet.GetParameter((long)DeviceParameter.DIRECTIONINVERTED) as IDataElement).Value.ToUpper().Equals("TRUE");

                    tbDeadTime.Text = (con.HostParameterSet.GetParameter((long)DeviceParameter.DEADTIME) as IDataElement).Value;

                }
                catch
                {
                }

                // Cleared before validating; validation only sets error marks and changes no
                // control values, so it raises no change events.
                _bUpdatingData = false;
                CheckIfInputsCorrect();
            }
		}

		/// <summary>
		/// Wired to the change events of every editable control and writes all of them, not just
		/// the sender. Check boxes are written as IEC booleans via the converter, and text is
		/// stored unparsed, so invalid entries reach the parameter set and are only marked
		/// afterwards.
		/// </summary>
		private void _ehDataChanged(object sender, EventArgs e)
		{
			//avoid data validation stuff during update
			if ( _bUpdatingData == false )
			{
				_bUpdatingData = true;
                IConnector con = m_smc.GetConnector( true );
				if ( con != null )
				{
					IConverterToIEC conv = APEnvironment.LanguageModelMgr.GetConverterToIEC( true, true, DisplayMode.Decimal);
					try
					{
						(con.HostParameterSet.GetParameter( (long)DeviceParameter.KP) as IDataElement).Value = tbKp.Text;
						(con.HostParameterSet.GetParameter( (long)DeviceParameter.MAXFOLLOWINGERROR) as IDataElement).Value = tbMaxFollowingError.Text;
						(con.HostParameterSet.GetParameter( (long)DeviceParameter.PARTVELOCITYPILOTCONTROL) as IDataElement).Value = tbPartVelocityPilotControl.Text;
						(con.HostParameterSet.GetParameter( (long)DeviceParameter.ENCODERBITWIDTH) as IDataElement).Value = cbBitWidth.Text;
						(con.HostParameterSet.GetParameter( (long)DeviceParameter.ENABLEFOLLOWINGERRORCHECK) as IDataElement).Value = conv.GetBoolean(cbEnableFollowErrorCheck.Checked);
					
						// Enables or disables the box right after a toggle of the check, matching
						// what ReadParams does on load.
						tbMaxFollowingError.Enabled = cbEnableFollowErrorCheck.Checked;

						(con.HostParameterSet.GetParameter( (long)DeviceParameter.MAXIMUMOUTPUTVELOCITYINT) as IDataElement).Value = tbMaxOutVelInt.Text;
						(con.HostParameterSet.GetParameter( (long)DeviceParameter.MAXIMUMOUTPUTVELOCITYTU) as IDataElement).Value = tbMaxOutVelTU.Text;
						(con.HostParameterSet.GetParameter( (long)DeviceParameter.MINIMUMOUTPUTVELOCITYINT) as IDataElement).Value = tbMinOutVelInt.Text;
						(con.HostParameterSet.GetParameter( (long)DeviceParameter.MINIMUMOUTPUTVELOCITYTU) as IDataElement).Value = tbMinOutVelTU.Text;
						(con.HostParameterSet.GetParameter( (long)DeviceParameter.ZEROVELOCITYINT) as IDataElement).Value = tbZeroOutVelInt.Text;
						(con.HostParameterSet.GetParameter( (long)DeviceParameter.DIRECTIONINVERTED) as IDataElement).Value = conv.GetBoolean(cbInvertDirection.Checked);
                        (con.HostParameterSet.GetParameter((long)DeviceParameter.DEADTIME) as IDataElement).Value = tbDeadTime.Text;
                    }
					catch
					{

					}
				}
				else
				{
					// Cleared first, or ReadParams would see its own guard and return; the reload
					// then overwrites the user's edit with the stored values.
					_bUpdatingData = false;
					ReadParams();
				}
				_bUpdatingData = false;

				CheckIfInputsCorrect();
			}
		}

		/// <summary>
		/// Returns true only when every checked field parses; each error provider shows or clears
		/// its own field's message.
		/// </summary>
		private bool CheckIfInputsCorrect()
		{
			bool bInputValid = true;

			TypeClass type = default(TypeClass);
            object value = null;

            IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            if (cbEnableFollowErrorCheck.Checked)
            {
                // editfield and errorprovider
                General.CheckREALSetEP(epMaxFollowingError, tbMaxFollowingError, tbMaxFollowingError.Text, true, false, false, ref bInputValid);
            }
            else
            {
                // Clears any old mark so a disabled box shows no error.
                epMaxFollowingError.SetError(tbMaxFollowingError, null);
            }

			// editfield and errorprovider
			General.CheckREALSetEP(epKp, tbKp, tbKp.Text, true, true, false, ref bInputValid);
			General.CheckREALSetEP(epDeadTime, tbDeadTime, tbDeadTime.Text, true, false, false, ref bInputValid);

			// editfield and errorprovider
			General.CheckREALSetEP(epMinOutVelTU, tbMinOutVelTU, tbMinOutVelTU.Text, true, true, true, ref bInputValid);
			General.CheckREALSetEP(epMaxOutVelTU, tbMaxOutVelTU, tbMaxOutVelTU.Text, true, true, true, ref bInputValid);
            // The returned number feeds the range test below.
            double dPartVelocityPilotControl = General.CheckREALSetEP(epPartVelocityPilotControl, tbPartVelocityPilotControl, tbPartVelocityPilotControl.Text, true, true, false, ref bInputValid);

            // Runs only when every earlier field is valid: 0.8 or exactly 1 passes, 1.5 is marked.
            // This mark leaves bInputValid as it is.
            if(bInputValid && dPartVelocityPilotControl > 1)
                epPartVelocityPilotControl.SetError(tbPartVelocityPilotControl, Strings.PartVelocityPilotControlNotInRange);

            // Integer fields are parsed by the IEC converter, which signals failure by throwing;
            // the parsed value and type are discarded.
            try
			{
                conv.GetInteger(tbMinOutVelInt.Text, out value, out type);
				epMinOutVelInt.SetError(tbMinOutVelInt, null);
			}
			catch
			{
				bInputValid = false;
				epMinOutVelInt.SetError( tbMinOutVelInt, Strings.NoCorrectINT );
			}
			try
			{
                conv.GetInteger(tbZeroOutVelInt.Text, out value, out type);
                epZeroOutVelInt.SetError(tbZeroOutVelInt, null);
			}
			catch
			{
				bInputValid = false;
				epZeroOutVelInt.SetError( tbZeroOutVelInt, Strings.NoCorrectINT );
			}
			try
			{
                conv.GetInteger(tbMaxOutVelInt.Text, out value, out type);
                epMaxOutVelInt.SetError(tbMaxOutVelInt, null);
			}
			catch
			{
				bInputValid = false;
				epMaxOutVelInt.SetError( tbMaxOutVelInt, Strings.NoCorrectINT );
			}

			return bInputValid;
		}

		/// <summary>
		/// Every editable control's change event goes to _ehDataChanged; the read-only textBox2 is
		/// not wired. cbBitWidth wires both SelectedIndexChanged and TextChanged, so one selection
		/// can trigger two writes.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PosControlPage));
			this.gbPositionControlLoop = new System.Windows.Forms.GroupBox();
			this.tbPartVelocityPilotControl = new System.Windows.Forms.TextBox();
			this.label19 = new System.Windows.Forms.Label();
			this.tbDeadTime = new System.Windows.Forms.TextBox();
			this.tbKp = new System.Windows.Forms.TextBox();
			this.cbEnableFollowErrorCheck = new System.Windows.Forms.CheckBox();
			this.cbBitWidth = new System.Windows.Forms.ComboBox();
			this.label18 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.tbMaxFollowingError = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.gbVelocityScaling = new System.Windows.Forms.GroupBox();
			this.cbInvertDirection = new System.Windows.Forms.CheckBox();
			this.label17 = new System.Windows.Forms.Label();
			this.tbMaxOutVelInt = new System.Windows.Forms.TextBox();
			this.tbZeroOutVelInt = new System.Windows.Forms.TextBox();
			this.tbMinOutVelInt = new System.Windows.Forms.TextBox();
			this.label16 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.tbMaxOutVelTU = new System.Windows.Forms.TextBox();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.tbMinOutVelTU = new System.Windows.Forms.TextBox();
			this.epMaxFollowingError = new System.Windows.Forms.ErrorProvider(this.components);
			this.epKp = new System.Windows.Forms.ErrorProvider(this.components);
			this.epMinOutVelTU = new System.Windows.Forms.ErrorProvider(this.components);
			this.epMaxOutVelTU = new System.Windows.Forms.ErrorProvider(this.components);
			this.epMinOutVelInt = new System.Windows.Forms.ErrorProvider(this.components);
			this.epZeroOutVelInt = new System.Windows.Forms.ErrorProvider(this.components);
			this.epMaxOutVelInt = new System.Windows.Forms.ErrorProvider(this.components);
			this.epDeadTime = new System.Windows.Forms.ErrorProvider(this.components);
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.epPartVelocityPilotControl = new System.Windows.Forms.ErrorProvider(this.components);
			this.gbPositionControlLoop.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.gbVelocityScaling.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.epMaxFollowingError)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.epKp)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.epMinOutVelTU)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.epMaxOutVelTU)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.epMinOutVelInt)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.epZeroOutVelInt)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.epMaxOutVelInt)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.epDeadTime)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.epPartVelocityPilotControl)).BeginInit();
			this.SuspendLayout();
			// 
			// gbPositionControlLoop
			// 
			this.gbPositionControlLoop.Controls.Add(this.tbPartVelocityPilotControl);
			this.gbPositionControlLoop.Controls.Add(this.label19);
			this.gbPositionControlLoop.Controls.Add(this.tbDeadTime);
			this.gbPositionControlLoop.Controls.Add(this.tbKp);
			this.gbPositionControlLoop.Controls.Add(this.cbEnableFollowErrorCheck);
			this.gbPositionControlLoop.Controls.Add(this.cbBitWidth);
			this.gbPositionControlLoop.Controls.Add(this.label18);
			this.gbPositionControlLoop.Controls.Add(this.label7);
			this.gbPositionControlLoop.Controls.Add(this.label6);
			this.gbPositionControlLoop.Controls.Add(this.label5);
			this.gbPositionControlLoop.Controls.Add(this.tbMaxFollowingError);
			this.gbPositionControlLoop.Controls.Add(this.label4);
			this.gbPositionControlLoop.Controls.Add(this.label3);
			this.gbPositionControlLoop.Controls.Add(this.label2);
			this.gbPositionControlLoop.Controls.Add(this.label1);
			this.gbPositionControlLoop.Controls.Add(this.pictureBox1);
			resources.ApplyResources(this.gbPositionControlLoop, "gbPositionControlLoop");
			this.gbPositionControlLoop.Name = "gbPositionControlLoop";
			this.gbPositionControlLoop.TabStop = false;
			// 
			// tbPartVelocityPilotControl
			// 
			resources.ApplyResources(this.tbPartVelocityPilotControl, "tbPartVelocityPilotControl");
			this.tbPartVelocityPilotControl.Name = "tbPartVelocityPilotControl";
			this.toolTip1.SetToolTip(this.tbPartVelocityPilotControl, resources.GetString("tbPartVelocityPilotControl.ToolTip"));
			this.tbPartVelocityPilotControl.TextChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// label19
			// 
			this.label19.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.label19, "label19");
			this.label19.Name = "label19";
			// 
			// tbDeadTime
			// 
			resources.ApplyResources(this.tbDeadTime, "tbDeadTime");
			this.tbDeadTime.Name = "tbDeadTime";
			this.toolTip1.SetToolTip(this.tbDeadTime, resources.GetString("tbDeadTime.ToolTip"));
			this.tbDeadTime.TextChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// tbKp
			// 
			resources.ApplyResources(this.tbKp, "tbKp");
			this.tbKp.Name = "tbKp";
			this.toolTip1.SetToolTip(this.tbKp, resources.GetString("tbKp.ToolTip"));
			this.tbKp.TextChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// cbEnableFollowErrorCheck
			// 
			this.cbEnableFollowErrorCheck.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.cbEnableFollowErrorCheck, "cbEnableFollowErrorCheck");
			this.cbEnableFollowErrorCheck.Name = "cbEnableFollowErrorCheck";
			this.toolTip1.SetToolTip(this.cbEnableFollowErrorCheck, resources.GetString("cbEnableFollowErrorCheck.ToolTip"));
			this.cbEnableFollowErrorCheck.UseVisualStyleBackColor = true;
			this.cbEnableFollowErrorCheck.CheckedChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// cbBitWidth
			// 
			this.cbBitWidth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cbBitWidth, "cbBitWidth");
			this.cbBitWidth.Name = "cbBitWidth";
			this.toolTip1.SetToolTip(this.cbBitWidth, resources.GetString("cbBitWidth.ToolTip"));
			this.cbBitWidth.SelectedIndexChanged += new System.EventHandler(this._ehDataChanged);
			this.cbBitWidth.TextChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// label18
			// 
			resources.ApplyResources(this.label18, "label18");
			this.label18.Name = "label18";
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// tbMaxFollowingError
			// 
			resources.ApplyResources(this.tbMaxFollowingError, "tbMaxFollowingError");
			this.tbMaxFollowingError.Name = "tbMaxFollowingError";
			this.toolTip1.SetToolTip(this.tbMaxFollowingError, resources.GetString("tbMaxFollowingError.ToolTip"));
			this.tbMaxFollowingError.TextChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.Color.White;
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
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// gbVelocityScaling
			// 
			this.gbVelocityScaling.Controls.Add(this.cbInvertDirection);
			this.gbVelocityScaling.Controls.Add(this.label17);
			this.gbVelocityScaling.Controls.Add(this.tbMaxOutVelInt);
			this.gbVelocityScaling.Controls.Add(this.tbZeroOutVelInt);
			this.gbVelocityScaling.Controls.Add(this.tbMinOutVelInt);
			this.gbVelocityScaling.Controls.Add(this.label16);
			this.gbVelocityScaling.Controls.Add(this.label15);
			this.gbVelocityScaling.Controls.Add(this.label14);
			this.gbVelocityScaling.Controls.Add(this.label13);
			this.gbVelocityScaling.Controls.Add(this.label12);
			this.gbVelocityScaling.Controls.Add(this.label11);
			this.gbVelocityScaling.Controls.Add(this.label10);
			this.gbVelocityScaling.Controls.Add(this.label9);
			this.gbVelocityScaling.Controls.Add(this.label8);
			this.gbVelocityScaling.Controls.Add(this.tbMaxOutVelTU);
			this.gbVelocityScaling.Controls.Add(this.textBox2);
			this.gbVelocityScaling.Controls.Add(this.tbMinOutVelTU);
			resources.ApplyResources(this.gbVelocityScaling, "gbVelocityScaling");
			this.gbVelocityScaling.Name = "gbVelocityScaling";
			this.gbVelocityScaling.TabStop = false;
			// 
			// cbInvertDirection
			// 
			resources.ApplyResources(this.cbInvertDirection, "cbInvertDirection");
			this.cbInvertDirection.Name = "cbInvertDirection";
			this.cbInvertDirection.CheckedChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// label17
			// 
			resources.ApplyResources(this.label17, "label17");
			this.label17.Name = "label17";
			// 
			// tbMaxOutVelInt
			// 
			resources.ApplyResources(this.tbMaxOutVelInt, "tbMaxOutVelInt");
			this.tbMaxOutVelInt.Name = "tbMaxOutVelInt";
			this.tbMaxOutVelInt.TextChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// tbZeroOutVelInt
			// 
			resources.ApplyResources(this.tbZeroOutVelInt, "tbZeroOutVelInt");
			this.tbZeroOutVelInt.Name = "tbZeroOutVelInt";
			this.tbZeroOutVelInt.TextChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// tbMinOutVelInt
			// 
			resources.ApplyResources(this.tbMinOutVelInt, "tbMinOutVelInt");
			this.tbMinOutVelInt.Name = "tbMinOutVelInt";
			this.tbMinOutVelInt.TextChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// label16
			// 
			resources.ApplyResources(this.label16, "label16");
			this.label16.Name = "label16";
			// 
			// label15
			// 
			resources.ApplyResources(this.label15, "label15");
			this.label15.Name = "label15";
			// 
			// label14
			// 
			resources.ApplyResources(this.label14, "label14");
			this.label14.Name = "label14";
			// 
			// label13
			// 
			resources.ApplyResources(this.label13, "label13");
			this.label13.Name = "label13";
			// 
			// label12
			// 
			resources.ApplyResources(this.label12, "label12");
			this.label12.Name = "label12";
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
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
			// tbMaxOutVelTU
			// 
			resources.ApplyResources(this.tbMaxOutVelTU, "tbMaxOutVelTU");
			this.tbMaxOutVelTU.Name = "tbMaxOutVelTU";
			this.tbMaxOutVelTU.TextChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// textBox2
			// 
			resources.ApplyResources(this.textBox2, "textBox2");
			this.textBox2.Name = "textBox2";
			this.textBox2.ReadOnly = true;
			// 
			// tbMinOutVelTU
			// 
			resources.ApplyResources(this.tbMinOutVelTU, "tbMinOutVelTU");
			this.tbMinOutVelTU.Name = "tbMinOutVelTU";
			this.tbMinOutVelTU.TextChanged += new System.EventHandler(this._ehDataChanged);
			// 
			// epMaxFollowingError
			// 
			this.epMaxFollowingError.ContainerControl = this;
			// 
			// epKp
			// 
			this.epKp.ContainerControl = this;
			// 
			// epMinOutVelTU
			// 
			this.epMinOutVelTU.ContainerControl = this;
			// 
			// epMaxOutVelTU
			// 
			this.epMaxOutVelTU.ContainerControl = this;
			// 
			// epMinOutVelInt
			// 
			this.epMinOutVelInt.ContainerControl = this;
			// 
			// epZeroOutVelInt
			// 
			this.epZeroOutVelInt.ContainerControl = this;
			// 
			// epMaxOutVelInt
			// 
			this.epMaxOutVelInt.ContainerControl = this;
			// 
			// epDeadTime
			// 
			this.epDeadTime.ContainerControl = this;
			// 
			// epPartVelocityPilotControl
			// 
			this.epPartVelocityPilotControl.ContainerControl = this;
			// 
			// PosControlPage
			// 
			this.Controls.Add(this.gbVelocityScaling);
			this.Controls.Add(this.gbPositionControlLoop);
			resources.ApplyResources(this, "$this");
			this.Name = "PosControlPage";
			this.gbPositionControlLoop.ResumeLayout(false);
			this.gbPositionControlLoop.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.gbVelocityScaling.ResumeLayout(false);
			this.gbVelocityScaling.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.epMaxFollowingError)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.epKp)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.epMinOutVelTU)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.epMaxOutVelTU)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.epMinOutVelInt)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.epZeroOutVelInt)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.epMaxOutVelInt)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.epDeadTime)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.epPartVelocityPilotControl)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// The login hooks do nothing; the page behaves the same online and offline.
		/// </summary>
		public void BeforeLogin()
		{
		}

		public void AfterLogin()
		{
		}

		public void BeforeLogout()
		{
		}

		public System.Windows.Forms.Control Control
		{
			get { return this; }
		}

		public System.Drawing.Icon Icon
		{
			// No icon for this page.
			get { return null; }
		}

		public string PageName
		{
			get { return Strings.PosControlPageName; }
		}

		public string PageIdentifier
		{
			// Fixed identifier, unlike the localized PageName.
			get { return "SM_PosControlPage"; }
		}
	}
}
