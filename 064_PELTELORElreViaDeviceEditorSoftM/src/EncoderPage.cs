/*
 * A WinForms settings page that edits encoder parameters in a device's host parameter set: bit
 * width, rotary or linear movement type and position period, with embedded scaling, mapping and
 * online controls. ReadParams copies parameter values into the controls through a read connector.
 * Change events from the controls go to _ehDataChanged, which writes the values back through a
 * modify connector and recomputes the technical-unit ratio from the scaling parameters. The
 * _bUpdatingData flag stops the controls' own change events from feeding back into a write while
 * either direction is running. Both paths end by validating the period and refreshing visibility
 * from parameter presence and access rights.
 */
#region using

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using _3S.ElreVia;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Utilities;

using _3S.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorSoftMotion.parameters;

#endregion

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    [AssociatedOnlineHelpTopicAttribute("elrevia_softmotion.chm::/_sm_edt_drive_free_encoder_general.htm")]
    internal class EncoderPage : UserControl, ISMEditorPage
    {
        #region members
        /// <summary>
        /// Device context that supplies the connectors and is handed to the online and mapping
        /// controls.
        /// </summary>
        private ISMDeviceContext m_smc;
        /// <summary>
        /// Re-entrancy guard: while true, _ehDataChanged and ReadParams return at once, so control
        /// changes made by the page itself are not written back.
        /// </summary>
        private bool _bUpdatingData = false;
        /// <summary>
        /// Backing value for IsHidden; it decides whether the online control's watches are
        /// suspended.
        /// </summary>
        private bool m_bIsHidden = false;
        #endregion

        public EncoderPage(ISMDeviceContext smc)
        {
            m_smc = smc;

            InitializeComponent();

            // ReadParams selects an item with FindString on the parameter text, so a value of "16"
            // selects index 1, and a value matching no item gives -1, which clears the selection.
            cbBitWidth.Items.AddRange(new object[] { "12", "16", "24", "32" });
            // After login, the online control gets the current period text and drive type, the
            // same three assignments made at the end of ReadParams.
            oc.AfterLogin += (b, e) =>
            {
                oc.RotaryPeriod = tbPositionPeriod.Text;
                oc.ShowLinearDrive = false;
                oc.ShowRotaryDrive = rbRotary.Checked;
            };
            oc.Initialize(m_smc, false); 
            // The scaling controls get a delegate, not a connector, so each fetches a fresh read
            // or modify connector when it needs one.
            this.m_scalingEncoder.Initialize(GetConnector);
            this.m_scalingDrive.Initialize(GetConnector);
            this.m_mappingControl.Initialize(new SoftMotionService(m_smc));

            // The page starts visible, so watches start resumed.
            m_bIsHidden = false;
            UpdateWatchState(m_bIsHidden);
        }

        /// <summary>
        /// True is passed only when writing (_ehDataChanged); reads pass false.
        /// </summary>
        private IConnector GetConnector(bool bToModify)
        {
            return m_smc.GetConnector(bToModify);
        }
        #region interface member

        /// <summary>
        /// A missing bit-width or period parameter hides its control, and a present one shows it
        /// only with ReadWrite access. A missing movement-type parameter still shows both radio
        /// buttons but hides the rotary group. Any exception hides the mapping group.
        /// </summary>
        public void SetVisibility()
        {
            // The flag is set unconditionally and cleared at the end, so this must not run while
            // ReadParams or _ehDataChanged still holds the flag, or it would release it early.
            _bUpdatingData = true;

            IConnector connector = GetConnector(false);
            IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            try
            {
                IParameter _p = connector.HostParameterSet.GetParameter((long)DeviceParameter.ENCODERBITWIDTH);
                if (_p != null)
                {
                    cbBitWidth.Visible = _p.GetAccessRight (false) == AccessRight.ReadWrite;
                    lBitWidth.Visible = cbBitWidth.Visible;
                }
                else
                {
                    lBitWidth.Visible = cbBitWidth.Visible = false;
                }

                _p = connector.HostParameterSet.GetParameter((long)DeviceParameter.MOVEMENTTYPE);
                if (_p != null)
                {
                    rbRotary.Visible = _p.GetAccessRight (false) == AccessRight.ReadWrite;
                    rbLinear.Visible = _p.GetAccessRight (false) == AccessRight.ReadWrite;
                    // The rotary group follows the radio button, so the period box is reachable
                    // only for rotary movement.
                    gbRotarySettings.Visible = rbRotary.Checked;
                }
                else
                {
                    rbRotary.Visible = true;
                    rbLinear.Visible = true;
                    gbRotarySettings.Visible = false;
                }

                _p = connector.HostParameterSet.GetParameter((long)DeviceParameter.POSITIONPERIOD);
                if (_p != null)
                {
                    tbPositionPeriod.Visible = _p.GetAccessRight (false) == AccessRight.ReadWrite;
                }
                else
                {
                    tbPositionPeriod.Visible = false;
                }

                // The mapping group is shown only when the mapping control reports mappings.
                gbMapping.Visible = m_mappingControl.HasMappings();

            }
            catch
            {
                // Couldn't access the drive host's parameters
                gbMapping.Visible = false;
            }

            _bUpdatingData = false;
            // Validation runs after the flag is released; its result is not used here.
            CheckIfInputsCorrect();
        }

        /// <summary>
        /// Does nothing if an update is already in progress.
        /// </summary>
        public void ReadParams()
        {
            if (!_bUpdatingData)
            {
                _bUpdatingData = true;

                IConnector connector = GetConnector(false);
                IConverterFromIEC cifiec = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

                // Show scaling settings for drive or encoder?
                IParameter bUseScalingFromDrive = connector.HostParameterSet.GetParameter((long)DeviceParameter.SCALINGSETTINGSINDRIVE);
                // A missing parameter counts as false, so the encoder scaling control is used.
                bool bScalingInDrive = bUseScalingFromDrive != null && ParamAccessor.ToBool(bUseScalingFromDrive.Value);

                // Exactly one of the two scaling controls is visible, enabled and read, chosen by
                // the same flag.
                m_scalingDrive.Visible = bScalingInDrive;
                m_scalingDrive.Enabled = bScalingInDrive;
                m_scalingEncoder.Visible = !bScalingInDrive;
                m_scalingEncoder.Enabled = !bScalingInDrive;
                if (bScalingInDrive)
                {
                    this.m_scalingDrive.ReadParams();
                }
                else
                {
                    this.m_scalingEncoder.ReadParams();
                }

                try 
                {
                    IParameter _p = connector.HostParameterSet.GetParameter((long)DeviceParameter.ENCODERBITWIDTH);
                    if (_p != null)
                    {
                        // A bit-width value not in the list gives index -1 and clears the
                        // selection.
                        cbBitWidth.SelectedIndex = cbBitWidth.FindString(_p.Value);
                    }
                    _p = connector.HostParameterSet.GetParameter((long)DeviceParameter.MOVEMENTTYPE);
                    if (_p != null)
                    {
                		Object value; TypeClass valuetype;
                        // MOVEMENTTYPE is held as an IEC integer literal, so it is converted
                        // before parsing. Value 0 checks rotary, 1 checks linear, and any other
                        // value leaves both unchecked.
                        cifiec.GetInteger(_p.Value, out value, out valuetype);
                        // A conversion or parse failure jumps to the catch, skipping the period
                        // and mapping reads and hiding the mapping group.
                        long lValue = Int64.Parse (value.ToString()); 
                        rbRotary.Checked = (lValue == 0);
                        rbLinear.Checked = (lValue == 1);
                    }
                    _p = connector.HostParameterSet.GetParameter((long)DeviceParameter.POSITIONPERIOD);
                    if (_p != null)
                    {
                        tbPositionPeriod.Text = _p.Value;
                    }

                    m_mappingControl.ReadParams();

                }
                catch
                {
                    // Couldn't access the drive host's parameters
                    gbMapping.Visible = false;
                }

                _bUpdatingData = false;
                CheckIfInputsCorrect();

                // Called only after the flag is cleared, because SetVisibility sets and clears the
                // flag itself.
                SetVisibility(); //Ggf. Visibility aktualisieren

                // Keeps the online control in step with the values just read, as the AfterLogin
                // handler does.
                oc.RotaryPeriod = tbPositionPeriod.Text;
                oc.ShowLinearDrive = false;
                oc.ShowRotaryDrive = rbRotary.Checked;

            }
        }

        #endregion
        #region message handler

        /// <summary>
        /// Handles changes from the bit-width box, both radio buttons and the period box. Each
        /// value is written only if its parameter exists, and movement type uses "0" for rotary and
        /// "1" for linear, the encoding ReadParams decodes.
        /// </summary>
        private void _ehDataChanged(object sender, EventArgs e)
        {
            if (!_bUpdatingData)
            {
                _bUpdatingData = true;

                // Write the data back into the device
                IConnector connector = GetConnector(true);
                // With no connector nothing is written, but validation and the visibility refresh
                // still run.
                if (connector != null)
                {
                    try
                    {
                        if (connector.HostParameterSet.Contains((long)DeviceParameter.ENCODERBITWIDTH))
                        {
                            connector.HostParameterSet.GetParameter((long)DeviceParameter.ENCODERBITWIDTH).Value = cbBitWidth.Text;
                        }
                        if (connector.HostParameterSet.Contains((long)DeviceParameter.MOVEMENTTYPE))
                        {
                            connector.HostParameterSet.GetParameter((long)DeviceParameter.MOVEMENTTYPE).Value = (rbRotary.Checked ? "0" : "1");
                        }
                        if (connector.HostParameterSet.Contains((long)DeviceParameter.POSITIONPERIOD))
                        {
                            connector.HostParameterSet.GetParameter((long)DeviceParameter.POSITIONPERIOD).Value = tbPositionPeriod.Text;
                        }
                        // The rotary group is shown or hidden at once, without waiting for
                        // SetVisibility.
                        gbRotarySettings.Visible = rbRotary.Checked;
                    }
                    catch { /* Happens when ENCODERBITWIDTH isn't set */ }

                    // The ratio is recomputed after the general values are written, so a changed
                    // period or movement type is reflected in RATIOTECHUNITSNUM and
                    // RATIOTECHUNITSDENOM.
                    ParamAccessor paramAccessor = new ParamAccessor(connector.HostParameterSet);
                    try
                    {
                        // Each read passes a fallback (1 for the scaling factors, false for the
                        // flags) that is used when the parameter cannot be read.
                        long curScalingIncs = paramAccessor.GetLongDef(DeviceParameter.SCALINGINCS, 1);
                        long curScalingMotorTurns1 = paramAccessor.GetLongDef(DeviceParameter.SCALINGMOTORTURNS1, 1);
                        long curScalingMotorTurns2 = paramAccessor.GetLongDef(DeviceParameter.SCALINGMOTORTURNS2, 1);
                        long curScalingGearOutput1 = paramAccessor.GetLongDef(DeviceParameter.SCALINGGEAROUTPUT1, 1);
                        long curScalingGearOutput2 = paramAccessor.GetLongDef(DeviceParameter.SCALINGGEAROUTPUT2, 1);
                        long curScalingUnits = paramAccessor.GetLongDef(DeviceParameter.SCALINGUNITS, 1);
                        bool bInvertDirection = paramAccessor.GetBoolDef(DeviceParameter.INVERTDIRECTION, false);
                        double curPositionPeriod = StaticSoftMotionEditor.GetPositionPeriod(paramAccessor);
                        bool bOneModuleInDrive = paramAccessor.GetBoolDef(DeviceParameter.MODULODONEBYDRIVE, false);
                        long currtn;
                        long currtd;
                        DeviceParameter.CreateRatioTechUnitsDrive(
                            curScalingIncs, curScalingMotorTurns1, curScalingMotorTurns2, curScalingGearOutput1,
                            curScalingGearOutput2, curScalingUnits, bInvertDirection, curPositionPeriod, bOneModuleInDrive,
                            out currtn, out currtd);

                        // Only numerator and denominator are stored. If any read or the
                        // calculation throws, neither is written.
                        paramAccessor.SetLong(DeviceParameter.RATIOTECHUNITSNUM, currtn);
                        paramAccessor.SetLong(DeviceParameter.RATIOTECHUNITSDENOM, currtd);

                    }
                    catch { /* Happens when SCALING* aren't set */ }
                }

                _bUpdatingData = false;
                CheckIfInputsCorrect();

                SetVisibility(); //Ggf. Visibility aktualisieren
            }
        }

        #endregion
        #region private methods

        /// <summary>
        /// Both checks report through epPositionPeriod. The returned flag comes only from
        /// CheckREALSetEP, and the callers in this class ignore it.
        /// </summary>
        private bool CheckIfInputsCorrect()
        {
            bool bValuesOk = true;

            General.CheckREALSetEP(epPositionPeriod, tbPositionPeriod, tbPositionPeriod.Text, true, false, false, ref bValuesOk);

            ScalingSettings_Full.CheckPositionPeriod(GetConnector(false), epPositionPeriod, tbPositionPeriod);

            return bValuesOk;
        }
        #endregion

        #region IEditorBase Members

        /// <summary>
        /// Login hooks are empty; online updates come from the online control's own AfterLogin
        /// event.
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


        #endregion


        #region IEditorPage Members

        public Control Control
        {
            get { return this; }
        }

        public Icon Icon
        {
            // No icon is supplied for this page.
            get { return null; }
        }

        public string PageName
        {
            get { return Strings.EncoderPageName; }
        }

        public string PageIdentifier
        {
            // Fixed identifier, independent of the localized PageName.
            get { return "SM_EncoderPage"; }
        }

        /// <summary>
        /// Setting the value also suspends or resumes the online control's watches.
        /// </summary>
        public bool IsHidden
        {
            get
            {
                return m_bIsHidden;
            }
            set
            {
                m_bIsHidden = value;
                UpdateWatchState(m_bIsHidden);
            }
        }

        /// <summary>
        /// Hidden pages suspend watches; visible pages resume them.
        /// </summary>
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
        #region Component Designer generated code
        /// <summary>
        ///  Verwendete Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EncoderPage));
            this.gbGeneralSettings = new System.Windows.Forms.GroupBox();
            this.cbBitWidth = new System.Windows.Forms.ComboBox();
            this.lBitWidth = new System.Windows.Forms.Label();
            this.gbRotarySettings = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tbPositionPeriod = new System.Windows.Forms.TextBox();
            this.rbLinear = new System.Windows.Forms.RadioButton();
            this.rbRotary = new System.Windows.Forms.RadioButton();
            this.gbScaling = new System.Windows.Forms.GroupBox();
            this.m_scalingEncoder = new PELTELOR.ElreVia.DeviceEditorSoftMotion.ScalingSettings_Encoder();
            this.m_scalingDrive = new PELTELOR.ElreVia.DeviceEditorSoftMotion.ScalingSettings_ScalingInDrive();
            this.gbMapping = new System.Windows.Forms.GroupBox();
            this.m_mappingControl = new PELTELOR.ElreVia.DeviceEditorSoftMotion.MappingControl();
            this.oc = new PELTELOR.ElreVia.DeviceEditorSoftMotion.OnlineControl();
            this.epPositionPeriod = new System.Windows.Forms.ErrorProvider(this.components);
            this.gbGeneralSettings.SuspendLayout();
            this.gbRotarySettings.SuspendLayout();
            this.gbScaling.SuspendLayout();
            this.gbMapping.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.epPositionPeriod)).BeginInit();
            this.SuspendLayout();
            // 
            // gbGeneralSettings
            // 
            this.gbGeneralSettings.Controls.Add(this.cbBitWidth);
            this.gbGeneralSettings.Controls.Add(this.lBitWidth);
            this.gbGeneralSettings.Controls.Add(this.gbRotarySettings);
            this.gbGeneralSettings.Controls.Add(this.rbLinear);
            this.gbGeneralSettings.Controls.Add(this.rbRotary);
            resources.ApplyResources(this.gbGeneralSettings, "gbGeneralSettings");
            this.gbGeneralSettings.Name = "gbGeneralSettings";
            this.gbGeneralSettings.TabStop = false;
            // 
            // cbBitWidth
            // 
            this.cbBitWidth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbBitWidth, "cbBitWidth");
            this.cbBitWidth.Name = "cbBitWidth";
            this.cbBitWidth.SelectedIndexChanged += new System.EventHandler(this._ehDataChanged);
            // 
            // lBitWidth
            // 
            resources.ApplyResources(this.lBitWidth, "lBitWidth");
            this.lBitWidth.Name = "lBitWidth";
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
            // gbScaling
            // 
            this.gbScaling.Controls.Add(this.m_scalingEncoder);
            this.gbScaling.Controls.Add(this.m_scalingDrive);
            resources.ApplyResources(this.gbScaling, "gbScaling");
            this.gbScaling.Name = "gbScaling";
            this.gbScaling.TabStop = false;
            // 
            // m_scalingEncoder
            // 
            resources.ApplyResources(this.m_scalingEncoder, "m_scalingEncoder");
            this.m_scalingEncoder.Name = "m_scalingEncoder";
            // 
            // m_scalingDrive
            // 
            resources.ApplyResources(this.m_scalingDrive, "m_scalingDrive");
            this.m_scalingDrive.Name = "m_scalingDrive";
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
            // oc
            // 
            resources.ApplyResources(this.oc, "oc");
            this.oc.Name = "oc";
            // 
            // epPositionPeriod
            // 
            this.epPositionPeriod.ContainerControl = this;
            // 
            // EncoderPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.oc);
            this.Controls.Add(this.gbMapping);
            this.Controls.Add(this.gbScaling);
            this.Controls.Add(this.gbGeneralSettings);
            resources.ApplyResources(this, "$this");
            this.Name = "EncoderPage";
            this.gbGeneralSettings.ResumeLayout(false);
            this.gbRotarySettings.ResumeLayout(false);
            this.gbRotarySettings.PerformLayout();
            this.gbScaling.ResumeLayout(false);
            this.gbMapping.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.epPositionPeriod)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private GroupBox gbGeneralSettings;
        private RadioButton rbLinear;
        private RadioButton rbRotary;
        private GroupBox gbRotarySettings;
        private Label label6;
        private TextBox tbPositionPeriod;
        private GroupBox gbScaling;
        private ComboBox cbBitWidth;
        private Label lBitWidth;
        private GroupBox gbMapping;
        private OnlineControl oc;
        private ScalingSettings_Encoder m_scalingEncoder;
        private ErrorProvider epPositionPeriod;
        private ScalingSettings_ScalingInDrive m_scalingDrive;
        private MappingControl m_mappingControl;
        #endregion
    }
}
