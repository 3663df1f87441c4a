/*
 * A WinForms settings page for a drive that links its text boxes, check boxes, radio buttons and
 * combo box to entries in the connector's host parameter set through a list of binders. ReadParams
 * fills the controls from the parameters, shows or hides groups depending on which parameters
 * exist and on the movement type, then validates. _ehDataChanged is attached to the change event
 * of each editable control; it writes every binder back, recomputes the tech-unit ratio when the
 * period or axis type changes, and validates again. Both methods share the _bUpdatingData flag so
 * that control changes made while reading are not written back. The embedded OnlineControl
 * receives the period, limits and axis type after each read and each login, and its watches pause
 * while the page is hidden.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.OnlineHelp;


namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    /// <summary>
    /// Associates the page with a help topic so context help can open the matching page.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia_softmotion.chm::/_sm_edt_drive_general.htm")]
    internal class BasicPage : UserControl, ISMEditorPage
    {
        #region properties
        /// <summary>
        /// The page itself is the control the host embeds.
        /// </summary>
        public Control Control { get { return this; } }
        public System.Drawing.Icon Icon { get { return null; } }
        public string PageName { get { return Strings.BasicPageName; } }
        /// <summary>
        /// A fixed key, unlike PageName, which comes from localized strings.
        /// </summary>
        public string PageIdentifier { get { return "SM_Basic"; } }

        /// <summary>
        /// Setting this property also suspends or resumes the online watches, so the watches run
        /// only while the page is visible.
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
        /// Hidden pauses the OnlineControl watches; visible resumes them. Exactly one of the two
        /// calls runs.
        /// </summary>
        private void UpdateWatchState(bool bIsHidden)
        {
            if (bIsHidden)
            {
                oc.SuspendWatches();
                return;
            }
            oc.ResumeWatches();
        }

        #endregion

        #region methods

        /// <summary>
        /// The order of steps matters: the designer creates the controls, the combo items are
        /// added, the OnlineControl is initialized, and only then are the binders built against the
        /// finished controls.
        /// </summary>
        public BasicPage(ISMDeviceContext smc)
        {
            InitializeComponent();
            m_smc = smc;

            
            // Item positions matter: HidePassiveElements tests SelectedIndex 0, the first item, to
            // disable the max lag box.
            cbPositionLagModes.Items.AddRange(new object[]{ 
                Strings.LagMode_None,
                Strings.LagMode_Disable,
                Strings.LagMode_Halt,
                Strings.LagMode_Enable});

            // On login, the OnlineControl takes its period, linear limits and axis type straight
            // from the current control contents, the same values ReadParams pushes at its end.
            oc.AfterLogin += delegate(object o, EventArgs e)
            {
                oc.RotaryPeriod = tbPositionPeriod.Text;
                oc.LinearStartPos = tbSWLimitNeg.Text;
                oc.LinearEndPos = tbSWLimitPos.Text;
                oc.ShowLinearDrive = rbLinear.Checked;
                oc.ShowRotaryDrive = rbRotary.Checked;
            };

            // Passes the device context so the OnlineControl can reach the device.
            oc.Initialize(m_smc, true);
            // The page starts out visible, so watches are resumed right away.
            m_bIsHidden = false;
            UpdateWatchState(m_bIsHidden);
            // Each binder couples one device parameter to one or more controls: a radio group for
            // MOVEMENTTYPE and RAMPTYPE, or a text box plus its label for the dynamic limits. The
            // list order is the order of every read and write.
            m_paramBinders = new List<IParamBinder>();
            m_paramBinders.Add(PVH.Binder(DeviceParameter.DRIVEID, tbID));
            m_paramBinders.Add(PVH.Binder(DeviceParameter.MOVEMENTTYPE, rbRotary, rbLinear));
            m_paramBinders.Add(PVH.Binder(DeviceParameter.SWLIMITENABLE, cbSWLimitsActive));
            m_paramBinders.Add(PVH.Binder(DeviceParameter.SWLIMITNEGATIVE, tbSWLimitNeg));
            m_paramBinders.Add(PVH.Binder(DeviceParameter.SWLIMITPOSITIVE, tbSWLimitPos));
            m_paramBinders.Add(PVH.Binder(DeviceParameter.POSITIONPERIOD, tbPositionPeriod));
            m_paramBinders.Add(PVH.Binder(DeviceParameter.RAMPTYPE, rbVelTrapez, rbVelSin2, rbVelQuadratic, rbVelQuadraticSmooth));
            m_paramBinders.Add(PVH.Binder(DeviceParameter.VIRTUAL, cbVirtual));
            m_paramBinders.Add(PVH.Binder(DeviceParameter.SWMAXVELOCITY, tbSWMaxVelocity, lbSWMaxVelocity));
            m_paramBinders.Add(PVH.Binder(DeviceParameter.SWMAXACCELERATION, tbSWMaxAcceleration, lbSWMaxAcceleration));
            m_paramBinders.Add(PVH.Binder(DeviceParameter.SWMAXDECELERATION, tbSWMaxDeceleration, lbSWMaxDeceleration));
            m_paramBinders.Add(PVH.Binder(DeviceParameter.SWMAXJERK, tbSWMaxJerk, lbSWMaxJerk));
            m_paramBinders.Add(PVH.Binder(DeviceParameter.ECHECKPOSITIONLAG, cbPositionLagModes));
            m_paramBinders.Add(PVH.Binder(DeviceParameter.MAXPOSITIONLAG, tbMaxPosLag));
            m_paramBinders.Add(PVH.Binder(DeviceParameter.SWLIMITDECELERATION, tbSWLimitDeceleration));
            m_paramBinders.Add(PVH.Binder(DeviceParameter.MAXDISTANCE, tbMaxDistance));
        }


        /// <summary>
        /// Standard designer dispose that releases the components container, which holds the error
        /// providers and the tooltip.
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
        /// Empty page hooks; the login sync is handled by the OnlineControl's own AfterLogin event
        /// wired in the constructor.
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

        /// <summary>
        /// Runs only when no update is in progress and an editor frame exists; otherwise it does
        /// nothing.
        /// </summary>
        public void ReadParams()
        {
            if (!_bUpdatingData && m_smc.GetConnectorEditorFrame() != null)
            {
                // Setting the flag first makes the change events raised while binders fill the
                // controls return at once in _ehDataChanged.
                _bUpdatingData = true;

                IParameterSet param = ((IConnector)m_smc.GetConnector(false)).HostParameterSet;

                // Each binder reads inside its own try, so a parameter that fails to read leaves
                // its control unchanged and the others still load.
                foreach (var current in m_paramBinders)
                {
                    try
                    {
                        current.readParamValue(param);
                    }
                    catch { }
                }

                // A feature counts as available only when its parameter exists in the set, and
                // each group below is shown from these checks.
                bool bIsDecelerationAvailable = param.GetParameter(DeviceParameter.SWLIMITDECELERATION) != null;
                bool bIsAccelerationAvailable = param.GetParameter(DeviceParameter.SWMAXACCELERATION) != null;
                bool bIsDecelerationLimitAvailable = param.GetParameter(DeviceParameter.SWMAXDECELERATION) != null;
                bool bIsVelocityAvailable = param.GetParameter(DeviceParameter.SWMAXVELOCITY) != null;
                bool bIsJerkAvailable = param.GetParameter(DeviceParameter.SWMAXJERK) != null;
                bool bMaxDistAvailable = param.GetParameter(DeviceParameter.MAXDISTANCE) != null;
                // Movement type "1" means linear and "0" rotary; any other value, or a missing
                // parameter, leaves both flags false.
                bool movSetLinear = param.GetParameter(DeviceParameter.MOVEMENTTYPE) != null && param.GetParameter(DeviceParameter.MOVEMENTTYPE).Value.Equals("1");
                bool movSetRotary = param.GetParameter(DeviceParameter.MOVEMENTTYPE) != null && param.GetParameter(DeviceParameter.MOVEMENTTYPE).Value.Equals("0");

                // The error reaction group appears if either of its two fields exists, and each
                // field and label follows its own parameter.
                gbSWErrorReaction.Visible = bIsDecelerationAvailable | bMaxDistAvailable;
                tbSWLimitDeceleration.Visible = bIsDecelerationAvailable;
                tbMaxDistance.Visible = bMaxDistAvailable;

                lbLimitDec.Visible = bIsDecelerationAvailable;
                lbLimitMaxDist.Visible = bMaxDistAvailable;

                General.CheckREALSetEP(null, null, tbSWLimitDeceleration.Text, true, false, false, ref bIsDecelerationAvailable);
                General.CheckREALSetEP(null, null, tbMaxDistance.Text, true, false, false, ref bMaxDistAvailable);

                // The position lag group needs both the mode and the maximum lag parameters.
                gbPositionLag.Visible = param.GetParameter(DeviceParameter.MAXPOSITIONLAG) != null && param.GetParameter(DeviceParameter.ECHECKPOSITIONLAG) != null;            
                
                // HidePassiveElements may override these two lines from the radio button state
                // when rbLinear is visible.
                gbLinearSettings.Visible = movSetLinear;
                gbRotarySettings.Visible = movSetRotary;

                // The dynamic limits group shows if any one of the four limits exists.
                gbDynamicLimits.Visible = bIsVelocityAvailable | bIsAccelerationAvailable | bIsDecelerationLimitAvailable | bIsJerkAvailable;
                // Cleared before validation and the refresh so that later user edits are written
                // again.
                _bUpdatingData = false;

                // The result is ignored here; the call matters for the error icons it sets.
                CheckIfInputsCorrect();

                HidePassiveElements();
                // Keeps the OnlineControl in step with the values just loaded.
                oc.RotaryPeriod = tbPositionPeriod.Text;
                oc.LinearStartPos = tbSWLimitNeg.Text;
                oc.LinearEndPos = tbSWLimitPos.Text;
                oc.ShowLinearDrive = rbLinear.Checked;
                oc.ShowRotaryDrive = rbRotary.Checked;
            }
        }

        /// <summary>
        /// Ignored while ReadParams or an earlier run of this handler is updating, which stops the
        /// writes from feeding back into themselves.
        /// </summary>
        private void _ehDataChanged(object sender, EventArgs e)
        {
            if (!_bUpdatingData)
            {
                _bUpdatingData = true;
                IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);
                // Connector fetched with true, unlike the false used when reading.
                IConnector c = m_smc.GetConnector(true);
                if (c != null)            
                {
                    IParameterSet p = c.HostParameterSet;
                    // Every binder writes, not just the one for the sender, each in its own try so
                    // that one failure does not block the rest.
                    foreach (var current in m_paramBinders)
                    {
                        try
                        {
                            current.writeParamValue(p);
                        }
                        catch { }
                    }                    
                    // Only a change of period or axis type triggers the ratio recomputation.
                    if (sender.Equals(tbPositionPeriod) || sender.Equals(rbRotary) || sender.Equals(rbLinear))
                    {
                        ParamAccessor accessor = new ParamAccessor(c.HostParameterSet);                                                
                        long scalingInc;
                        // Any missing scaling value defaults to 1 and the direction defaults to
                        // not inverted, so the ratio can always be computed.
                        scalingInc = accessor.GetLongDef(DeviceParameter.SCALINGINCS, 1);
                        long turns1 = accessor.GetLongDef(DeviceParameter.SCALINGMOTORTURNS1, 1);
                        long turns2 = accessor.GetLongDef(DeviceParameter.SCALINGMOTORTURNS2, 1);
                        long gear1 = accessor.GetLongDef(DeviceParameter.SCALINGGEAROUTPUT1, 1);
                        long gear2 = accessor.GetLongDef(DeviceParameter.SCALINGGEAROUTPUT2, 1);
                        long units = accessor.GetLongDef(DeviceParameter.SCALINGUNITS, 1);
                        bool inverted = accessor.GetBoolDef(DeviceParameter.INVERTDIRECTION, false);
                        double period = StaticSoftMotionEditor.GetPositionPeriod(accessor);
                        long num, denom;
                        // The numerator and denominator come out as separate longs and are stored
                        // as two parameters.
                        DeviceParameter.CreateRatioTechUnitsDrive(scalingInc, turns1, turns2, gear1, gear2, units, inverted, period, accessor.GetBoolDef(DeviceParameter.MODULODONEBYDRIVE, false), out num, out denom);
                        accessor.SetLong(DeviceParameter.RATIOTECHUNITSNUM, num);
                        accessor.SetLong(DeviceParameter.RATIOTECHUNITSDENOM, denom);

                    }
                    
                }
                else
                {
                    // The flag must be cleared before the call, or ReadParams would skip itself;
                    // without a connector the controls are reloaded from stored state.
                    _bUpdatingData = false;
                    ReadParams();
                }
                // Cleared on both paths before validation.
                _bUpdatingData = false;

                CheckIfInputsCorrect();

                HidePassiveElements();
            }
        }

        /// <summary>
        /// Stellt sicher, dass alle Eingabefelder gltig sind.
        /// Ist ein Fehler aufgetreten, so wird false zurckgegen
        /// und die Fehlermeldung in der entsprechenden ErrorProvider
        /// Instanz gesetzt.
        /// </summary>
        private bool CheckIfInputsCorrect()
        {
            // Bisher noch kein Fehler
            bool bNoError = true;
            // Both limits start at 0.0 and are replaced by the parsed values below.
            double dSWNeg = 0.0;
            double dSWPos = 0.0;

            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            // Connector is used only for the extra period check.
            IConnector3 con = m_smc.GetConnector(false);

            // bNoError is passed by reference, so each check can clear it but none sets it back to
            // true.
            dSWNeg = General.CheckREALSetEP(epSWLimitNeg, tbSWLimitNeg, tbSWLimitNeg.Text, true, true, true, ref bNoError);
            dSWPos = General.CheckREALSetEP(epSWLimitPos, tbSWLimitPos, tbSWLimitPos.Text, true, true, true, ref bNoError);

            // Der Start der SW-Pos muss kleiner sein als das Ende. 
            // Wurden keine Fehler beim Ermitteln der SW-Pos festgestellt?
            if (dSWNeg > dSWPos &&
                epSWLimitNeg.GetError(tbSWLimitNeg) == "" &&
                epSWLimitPos.GetError(tbSWLimitPos) == "")
            {
                // Fehler - Fehlermeldung ausgeben
                bNoError = false;
                // The order check runs only when both limits parsed without error. For example,
                // negative 10 and positive 5 flag both boxes with the same message; if one limit
                // already shows a parse error, no order message is added.
                epSWLimitNeg.SetError(tbSWLimitNeg, Strings.NegativeValueLessPositive);
                // Auch die positive SW-Pos ist falsch
                epSWLimitPos.SetError(tbSWLimitPos, Strings.NegativeValueLessPositive);
            }

            // The period gets the generic REAL check and then a further check against the
            // connector.
            General.CheckREALSetEP(epPositionPeriod, tbPositionPeriod, tbPositionPeriod.Text, true, false, false, ref bNoError);
            ScalingSettings_Full.CheckPositionPeriod(con, epPositionPeriod, tbPositionPeriod);

            // The ID must parse as an IEC integer: success clears the icon, and an exception marks
            // it and fails the whole validation.
            try
            {
                object value = null;
                TypeClass type = default(TypeClass);
                converter.GetInteger(tbID.Text, out value, out type);
                epID.SetError(tbID, null);
            }
            catch
            {
                bNoError = false;
                epID.SetError(tbID, Strings.NoCorrectIDValue);
            }

            General.CheckREALSetEP(epCAVelocity, tbSWMaxVelocity, tbSWMaxVelocity.Text, true, false, false, ref bNoError);
            General.CheckREALSetEP(epCAAcceleration, tbSWMaxAcceleration, tbSWMaxAcceleration.Text, true, false, false, ref bNoError);
            General.CheckREALSetEP(epCADeceleration, tbSWMaxDeceleration, tbSWMaxDeceleration.Text, true, false, false, ref bNoError);
            // With a quadratic ramp selected, the two flags passed for jerk become false, so the
            // jerk field is checked differently from the other ramps.
            bool bEnabledJerk = rbVelQuadratic.Checked || rbVelQuadraticSmooth.Checked;
            General.CheckREALSetEP(epCAJerk, tbSWMaxJerk, tbSWMaxJerk.Text, true, !bEnabledJerk, !bEnabledJerk, ref bNoError);            
            
            General.CheckREALSetEP(epMaxPosLag, tbMaxPosLag, tbMaxPosLag.Text, true, false, false, ref bNoError);

            // Hidden fields are not checked, and their icons are cleared so no old error stays
            // behind after the field disappears.
            if (tbSWLimitDeceleration.Visible)
                General.CheckREALSetEP(epSWLimitDeceleration, tbSWLimitDeceleration, tbSWLimitDeceleration.Text, true, true, false, ref bNoError);
            else
                epSWLimitDeceleration.SetError(tbSWLimitDeceleration, null);

            if (tbMaxDistance.Visible)
                General.CheckREALSetEP(epMaxDistance, tbMaxDistance, tbMaxDistance.Text, true, true, false, ref bNoError);
            else
                epMaxDistance.SetError(tbMaxDistance, null);
            
            // True only when no check above cleared the flag.
            return bNoError;
        }

        /// <summary>
        /// Versteckte Gruppenboxen und inaktive Eingabefelder werden hier
        /// verborgen.
        /// </summary>
        private void HidePassiveElements()
        {
            // Bei bestehender Achse ist eines der rbMovType aktiv
            if (rbLinear.Visible)
            {
                // Es ist genau einer der beiden Radiobuttons gesetzt.
                if (rbLinear.Checked)
                {
                    // Linear checked shows only linear settings, otherwise only rotary settings.
                    gbRotarySettings.Visible = false;
                    gbLinearSettings.Visible = true;
                }
                else 
                {
                    gbRotarySettings.Visible = true;
                    gbLinearSettings.Visible = false;
                }
            }
            // Runs whether or not the radio buttons are visible, so the OnlineControl always
            // reflects the checked state.
            oc.ShowLinearDrive = rbLinear.Checked;
            oc.ShowRotaryDrive = rbRotary.Checked;

            // Der Bereich fr die Lageverfolgung darf nur frei zugreifbar
            // sein, wenn mindestens "Prfen aus" eingestellt ist.
            tbMaxPosLag.Enabled = (cbPositionLagModes.SelectedIndex != 0);       
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BasicPage));
            this.gbIdentification = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tbID = new System.Windows.Forms.TextBox();
            this.gbAxisType = new System.Windows.Forms.GroupBox();
            this.gbSWErrorReaction = new System.Windows.Forms.GroupBox();
            this.tbMaxDistance = new System.Windows.Forms.TextBox();
            this.lbLimitMaxDist = new System.Windows.Forms.Label();
            this.tbSWLimitDeceleration = new System.Windows.Forms.TextBox();
            this.lbLimitDec = new System.Windows.Forms.Label();
            this.gbDynamicLimits = new System.Windows.Forms.GroupBox();
            this.lbSWMaxJerk = new System.Windows.Forms.Label();
            this.tbSWMaxJerk = new System.Windows.Forms.TextBox();
            this.tbSWMaxVelocity = new System.Windows.Forms.TextBox();
            this.lbSWMaxDeceleration = new System.Windows.Forms.Label();
            this.tbSWMaxAcceleration = new System.Windows.Forms.TextBox();
            this.lbSWMaxVelocity = new System.Windows.Forms.Label();
            this.tbSWMaxDeceleration = new System.Windows.Forms.TextBox();
            this.lbSWMaxAcceleration = new System.Windows.Forms.Label();
            this.cbVirtual = new System.Windows.Forms.CheckBox();
            this.gbLinearSettings = new System.Windows.Forms.GroupBox();
            this.cbSWLimitsActive = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tbSWLimitPos = new System.Windows.Forms.TextBox();
            this.tbSWLimitNeg = new System.Windows.Forms.TextBox();
            this.rbLinear = new System.Windows.Forms.RadioButton();
            this.rbRotary = new System.Windows.Forms.RadioButton();
            this.gbRotarySettings = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tbPositionPeriod = new System.Windows.Forms.TextBox();
            this.gbPositionLag = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cbPositionLagModes = new System.Windows.Forms.ComboBox();
            this.tbMaxPosLag = new System.Windows.Forms.TextBox();
            this.epSWLimitNeg = new System.Windows.Forms.ErrorProvider(this.components);
            this.epSWLimitPos = new System.Windows.Forms.ErrorProvider(this.components);
            this.epPositionPeriod = new System.Windows.Forms.ErrorProvider(this.components);
            this.epID = new System.Windows.Forms.ErrorProvider(this.components);
            this.gbVelocityRamp = new System.Windows.Forms.GroupBox();
            this.rbVelQuadraticSmooth = new System.Windows.Forms.RadioButton();
            this.rbVelQuadratic = new System.Windows.Forms.RadioButton();
            this.rbVelSin2 = new System.Windows.Forms.RadioButton();
            this.rbVelTrapez = new System.Windows.Forms.RadioButton();
            this.epCAVelocity = new System.Windows.Forms.ErrorProvider(this.components);
            this.epCAAcceleration = new System.Windows.Forms.ErrorProvider(this.components);
            this.epCADeceleration = new System.Windows.Forms.ErrorProvider(this.components);
            this.oc = new PELTELOR.ElreVia.DeviceEditorSoftMotion.OnlineControl();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.epMaxPosLag = new System.Windows.Forms.ErrorProvider(this.components);
            this.epSWLimitDeceleration = new System.Windows.Forms.ErrorProvider(this.components);
            this.epMaxDistance = new System.Windows.Forms.ErrorProvider(this.components);
            this.epCAJerk = new System.Windows.Forms.ErrorProvider(this.components);
            this.gbIdentification.SuspendLayout();
            this.gbAxisType.SuspendLayout();
            this.gbSWErrorReaction.SuspendLayout();
            this.gbDynamicLimits.SuspendLayout();
            this.gbLinearSettings.SuspendLayout();
            this.gbRotarySettings.SuspendLayout();
            this.gbPositionLag.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.epSWLimitNeg)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.epSWLimitPos)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.epPositionPeriod)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.epID)).BeginInit();
            this.gbVelocityRamp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.epCAVelocity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.epCAAcceleration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.epCADeceleration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.epMaxPosLag)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.epSWLimitDeceleration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.epMaxDistance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.epCAJerk)).BeginInit();
            this.SuspendLayout();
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
            // tbID
            // 
            this.epID.SetIconAlignment(this.tbID, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tbID.IconAlignment"))));
            resources.ApplyResources(this.tbID, "tbID");
            this.tbID.Name = "tbID";
            this.tbID.TextChanged += new System.EventHandler(this._ehDataChanged);
            // 
            // gbAxisType
            // 
            this.gbAxisType.Controls.Add(this.gbSWErrorReaction);
            this.gbAxisType.Controls.Add(this.gbDynamicLimits);
            this.gbAxisType.Controls.Add(this.cbVirtual);
            this.gbAxisType.Controls.Add(this.gbLinearSettings);
            this.gbAxisType.Controls.Add(this.rbLinear);
            this.gbAxisType.Controls.Add(this.rbRotary);
            this.gbAxisType.Controls.Add(this.gbRotarySettings);
            resources.ApplyResources(this.gbAxisType, "gbAxisType");
            this.gbAxisType.Name = "gbAxisType";
            this.gbAxisType.TabStop = false;
            // 
            // gbSWErrorReaction
            // 
            this.gbSWErrorReaction.Controls.Add(this.tbMaxDistance);
            this.gbSWErrorReaction.Controls.Add(this.lbLimitMaxDist);
            this.gbSWErrorReaction.Controls.Add(this.tbSWLimitDeceleration);
            this.gbSWErrorReaction.Controls.Add(this.lbLimitDec);
            resources.ApplyResources(this.gbSWErrorReaction, "gbSWErrorReaction");
            this.gbSWErrorReaction.Name = "gbSWErrorReaction";
            this.gbSWErrorReaction.TabStop = false;
            // 
            // tbMaxDistance
            // 
            this.epMaxDistance.SetIconAlignment(this.tbMaxDistance, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tbMaxDistance.IconAlignment"))));
            resources.ApplyResources(this.tbMaxDistance, "tbMaxDistance");
            this.tbMaxDistance.Name = "tbMaxDistance";
            this.tbMaxDistance.TextChanged += new System.EventHandler(this._ehDataChanged);
            // 
            // lbLimitMaxDist
            // 
            resources.ApplyResources(this.lbLimitMaxDist, "lbLimitMaxDist");
            this.lbLimitMaxDist.Name = "lbLimitMaxDist";
            // 
            // tbSWLimitDeceleration
            // 
            this.epSWLimitDeceleration.SetIconAlignment(this.tbSWLimitDeceleration, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tbSWLimitDeceleration.IconAlignment"))));
            resources.ApplyResources(this.tbSWLimitDeceleration, "tbSWLimitDeceleration");
            this.tbSWLimitDeceleration.Name = "tbSWLimitDeceleration";
            this.tbSWLimitDeceleration.TextChanged += new System.EventHandler(this._ehDataChanged);
            // 
            // lbLimitDec
            // 
            resources.ApplyResources(this.lbLimitDec, "lbLimitDec");
            this.lbLimitDec.Name = "lbLimitDec";
            // 
            // gbDynamicLimits
            // 
            this.gbDynamicLimits.Controls.Add(this.lbSWMaxJerk);
            this.gbDynamicLimits.Controls.Add(this.tbSWMaxJerk);
            this.gbDynamicLimits.Controls.Add(this.tbSWMaxVelocity);
            this.gbDynamicLimits.Controls.Add(this.lbSWMaxDeceleration);
            this.gbDynamicLimits.Controls.Add(this.tbSWMaxAcceleration);
            this.gbDynamicLimits.Controls.Add(this.lbSWMaxVelocity);
            this.gbDynamicLimits.Controls.Add(this.tbSWMaxDeceleration);
            this.gbDynamicLimits.Controls.Add(this.lbSWMaxAcceleration);
            resources.ApplyResources(this.gbDynamicLimits, "gbDynamicLimits");
            this.gbDynamicLimits.Name = "gbDynamicLimits";
            this.gbDynamicLimits.TabStop = false;
            // 
            // lbSWMaxJerk
            // 
            resources.ApplyResources(this.lbSWMaxJerk, "lbSWMaxJerk");
            this.lbSWMaxJerk.Name = "lbSWMaxJerk";
            // 
            // tbSWMaxJerk
            // 
            resources.ApplyResources(this.tbSWMaxJerk, "tbSWMaxJerk");
            this.tbSWMaxJerk.Name = "tbSWMaxJerk";
            this.tbSWMaxJerk.TextChanged += new System.EventHandler(this._ehDataChanged);
            // 
            // tbSWMaxVelocity
            // 
            resources.ApplyResources(this.tbSWMaxVelocity, "tbSWMaxVelocity");
            this.tbSWMaxVelocity.Name = "tbSWMaxVelocity";
            this.tbSWMaxVelocity.TextChanged += new System.EventHandler(this._ehDataChanged);
            // 
            // lbSWMaxDeceleration
            // 
            resources.ApplyResources(this.lbSWMaxDeceleration, "lbSWMaxDeceleration");
            this.lbSWMaxDeceleration.Name = "lbSWMaxDeceleration";
            // 
            // tbSWMaxAcceleration
            // 
            resources.ApplyResources(this.tbSWMaxAcceleration, "tbSWMaxAcceleration");
            this.tbSWMaxAcceleration.Name = "tbSWMaxAcceleration";
            this.tbSWMaxAcceleration.TextChanged += new System.EventHandler(this._ehDataChanged);
            // 
            // lbSWMaxVelocity
            // 
            resources.ApplyResources(this.lbSWMaxVelocity, "lbSWMaxVelocity");
            this.lbSWMaxVelocity.Name = "lbSWMaxVelocity";
            // 
            // tbSWMaxDeceleration
            // 
            resources.ApplyResources(this.tbSWMaxDeceleration, "tbSWMaxDeceleration");
            this.tbSWMaxDeceleration.Name = "tbSWMaxDeceleration";
            this.tbSWMaxDeceleration.TextChanged += new System.EventHandler(this._ehDataChanged);
            // 
            // lbSWMaxAcceleration
            // 
            resources.ApplyResources(this.lbSWMaxAcceleration, "lbSWMaxAcceleration");
            this.lbSWMaxAcceleration.Name = "lbSWMaxAcceleration";
            // 
            // cbVirtual
            // 
            resources.ApplyResources(this.cbVirtual, "cbVirtual");
            this.cbVirtual.Name = "cbVirtual";
            this.cbVirtual.UseVisualStyleBackColor = true;
            this.cbVirtual.CheckedChanged += new System.EventHandler(this._ehDataChanged);
            // 
            // gbLinearSettings
            // 
            this.gbLinearSettings.Controls.Add(this.cbSWLimitsActive);
            this.gbLinearSettings.Controls.Add(this.label4);
            this.gbLinearSettings.Controls.Add(this.label2);
            this.gbLinearSettings.Controls.Add(this.tbSWLimitPos);
            this.gbLinearSettings.Controls.Add(this.tbSWLimitNeg);
            resources.ApplyResources(this.gbLinearSettings, "gbLinearSettings");
            this.gbLinearSettings.Name = "gbLinearSettings";
            this.gbLinearSettings.TabStop = false;
            // 
            // cbSWLimitsActive
            // 
            resources.ApplyResources(this.cbSWLimitsActive, "cbSWLimitsActive");
            this.cbSWLimitsActive.Name = "cbSWLimitsActive";
            this.cbSWLimitsActive.CheckedChanged += new System.EventHandler(this._ehDataChanged);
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
            // tbSWLimitPos
            // 
            this.epSWLimitPos.SetIconAlignment(this.tbSWLimitPos, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tbSWLimitPos.IconAlignment"))));
            resources.ApplyResources(this.tbSWLimitPos, "tbSWLimitPos");
            this.tbSWLimitPos.Name = "tbSWLimitPos";
            this.tbSWLimitPos.TextChanged += new System.EventHandler(this._ehDataChanged);
            // 
            // tbSWLimitNeg
            // 
            this.epSWLimitNeg.SetIconAlignment(this.tbSWLimitNeg, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tbSWLimitNeg.IconAlignment"))));
            resources.ApplyResources(this.tbSWLimitNeg, "tbSWLimitNeg");
            this.tbSWLimitNeg.Name = "tbSWLimitNeg";
            this.tbSWLimitNeg.TextChanged += new System.EventHandler(this._ehDataChanged);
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
            // gbPositionLag
            // 
            this.gbPositionLag.Controls.Add(this.label7);
            this.gbPositionLag.Controls.Add(this.cbPositionLagModes);
            this.gbPositionLag.Controls.Add(this.tbMaxPosLag);
            resources.ApplyResources(this.gbPositionLag, "gbPositionLag");
            this.gbPositionLag.Name = "gbPositionLag";
            this.gbPositionLag.TabStop = false;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // cbPositionLagModes
            // 
            this.cbPositionLagModes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbPositionLagModes, "cbPositionLagModes");
            this.cbPositionLagModes.Name = "cbPositionLagModes";
            this.cbPositionLagModes.SelectedIndexChanged += new System.EventHandler(this._ehDataChanged);
            // 
            // tbMaxPosLag
            // 
            this.epMaxPosLag.SetIconAlignment(this.tbMaxPosLag, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tbMaxPosLag.IconAlignment"))));
            resources.ApplyResources(this.tbMaxPosLag, "tbMaxPosLag");
            this.tbMaxPosLag.Name = "tbMaxPosLag";
            this.tbMaxPosLag.TextChanged += new System.EventHandler(this._ehDataChanged);
            // 
            // epSWLimitNeg
            // 
            this.epSWLimitNeg.ContainerControl = this;
            // 
            // epSWLimitPos
            // 
            this.epSWLimitPos.ContainerControl = this;
            // 
            // epPositionPeriod
            // 
            this.epPositionPeriod.ContainerControl = this;
            // 
            // epID
            // 
            this.epID.ContainerControl = this;
            // 
            // gbVelocityRamp
            // 
            this.gbVelocityRamp.Controls.Add(this.rbVelQuadraticSmooth);
            this.gbVelocityRamp.Controls.Add(this.rbVelQuadratic);
            this.gbVelocityRamp.Controls.Add(this.rbVelSin2);
            this.gbVelocityRamp.Controls.Add(this.rbVelTrapez);
            resources.ApplyResources(this.gbVelocityRamp, "gbVelocityRamp");
            this.gbVelocityRamp.Name = "gbVelocityRamp";
            this.gbVelocityRamp.TabStop = false;
            // 
            // rbVelQuadraticSmooth
            // 
            resources.ApplyResources(this.rbVelQuadraticSmooth, "rbVelQuadraticSmooth");
            this.rbVelQuadraticSmooth.Name = "rbVelQuadraticSmooth";
            this.rbVelQuadraticSmooth.CheckedChanged += new System.EventHandler(this._ehDataChanged);
            // 
            // rbVelQuadratic
            // 
            resources.ApplyResources(this.rbVelQuadratic, "rbVelQuadratic");
            this.rbVelQuadratic.Name = "rbVelQuadratic";
            this.rbVelQuadratic.CheckedChanged += new System.EventHandler(this._ehDataChanged);
            // 
            // rbVelSin2
            // 
            resources.ApplyResources(this.rbVelSin2, "rbVelSin2");
            this.rbVelSin2.Name = "rbVelSin2";
            this.rbVelSin2.CheckedChanged += new System.EventHandler(this._ehDataChanged);
            // 
            // rbVelTrapez
            // 
            resources.ApplyResources(this.rbVelTrapez, "rbVelTrapez");
            this.rbVelTrapez.Name = "rbVelTrapez";
            this.rbVelTrapez.CheckedChanged += new System.EventHandler(this._ehDataChanged);
            // 
            // epCAVelocity
            // 
            this.epCAVelocity.ContainerControl = this;
            // 
            // epCAAcceleration
            // 
            this.epCAAcceleration.ContainerControl = this;
            // 
            // epCADeceleration
            // 
            this.epCADeceleration.ContainerControl = this;
            // 
            // oc
            // 
            resources.ApplyResources(this.oc, "oc");
            this.oc.Name = "oc";
            // 
            // epMaxPosLag
            // 
            this.epMaxPosLag.ContainerControl = this;
            // 
            // epSWLimitDeceleration
            // 
            this.epSWLimitDeceleration.ContainerControl = this;
            // 
            // epMaxDistance
            // 
            this.epMaxDistance.ContainerControl = this;
            // 
            // epCAJerk
            // 
            this.epCAJerk.ContainerControl = this;
            // 
            // BasicPage
            // 
            this.Controls.Add(this.gbVelocityRamp);
            this.Controls.Add(this.gbPositionLag);
            this.Controls.Add(this.gbIdentification);
            this.Controls.Add(this.oc);
            this.Controls.Add(this.gbAxisType);
            resources.ApplyResources(this, "$this");
            this.Name = "BasicPage";
            this.gbIdentification.ResumeLayout(false);
            this.gbIdentification.PerformLayout();
            this.gbAxisType.ResumeLayout(false);
            this.gbAxisType.PerformLayout();
            this.gbSWErrorReaction.ResumeLayout(false);
            this.gbSWErrorReaction.PerformLayout();
            this.gbDynamicLimits.ResumeLayout(false);
            this.gbDynamicLimits.PerformLayout();
            this.gbLinearSettings.ResumeLayout(false);
            this.gbLinearSettings.PerformLayout();
            this.gbRotarySettings.ResumeLayout(false);
            this.gbRotarySettings.PerformLayout();
            this.gbPositionLag.ResumeLayout(false);
            this.gbPositionLag.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.epSWLimitNeg)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.epSWLimitPos)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.epPositionPeriod)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.epID)).EndInit();
            this.gbVelocityRamp.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.epCAVelocity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.epCAAcceleration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.epCADeceleration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.epMaxPosLag)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.epSWLimitDeceleration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.epMaxDistance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.epCAJerk)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion


        #region properties/variables

        private GroupBox gbIdentification;
        private TextBox tbID;
        private Label label1;
        private GroupBox gbAxisType;
        private RadioButton rbLinear;
        private RadioButton rbRotary;
        private GroupBox gbLinearSettings;
        private TextBox tbSWLimitNeg;
        private TextBox tbSWLimitPos;
        private Label label2;
        private Label label4;

        private System.ComponentModel.IContainer components;
        private CheckBox cbSWLimitsActive;

        /// <summary>
        /// Device context given to the constructor; it supplies the connector and the editor frame
        /// for reads and writes.
        /// </summary>
        private ISMDeviceContext m_smc;

        private ErrorProvider epSWLimitNeg;
        private ErrorProvider epSWLimitPos;
        private ErrorProvider epPositionPeriod;
        private ErrorProvider epID;

        private GroupBox gbRotarySettings;
        private Label label6;
        private TextBox tbPositionPeriod;
        private GroupBox gbVelocityRamp;
        private RadioButton rbVelTrapez;
        private RadioButton rbVelSin2;
        private RadioButton rbVelQuadratic;
        private CheckBox cbVirtual;
        private GroupBox gbDynamicLimits;
        private Label lbSWMaxVelocity;
        private TextBox tbSWMaxVelocity;
        private Label lbSWMaxDeceleration;
        private TextBox tbSWMaxDeceleration;
        private Label lbSWMaxAcceleration;
        private TextBox tbSWMaxAcceleration;
        private ErrorProvider epCAVelocity;
        private ErrorProvider epCAAcceleration;
        private ErrorProvider epCADeceleration;

        /// <summary>
        /// Reentrancy guard shared by ReadParams and _ehDataChanged; true while either is moving
        /// data between controls and parameters.
        /// </summary>
        private bool _bUpdatingData;
        private ToolTip toolTip1;
        private GroupBox gbPositionLag;
        private TextBox tbMaxPosLag;
        private Label label7;
        private ErrorProvider epMaxPosLag;
        private ComboBox cbPositionLagModes;
        private RadioButton rbVelQuadraticSmooth;
        private ErrorProvider epSWLimitDeceleration;
        private GroupBox gbSWErrorReaction;
        private TextBox tbSWLimitDeceleration;
        private Label lbLimitDec;
        private TextBox tbMaxDistance;
        private Label lbLimitMaxDist;
        private ErrorProvider epMaxDistance;
        /// <summary>
        /// Online view that receives the period, linear limits and axis type whenever they are
        /// reloaded, edited or the user logs in.
        /// </summary>
        private OnlineControl oc;
        /// <summary>
        /// Backing field for IsHidden, also set in the constructor.
        /// </summary>
        private bool m_bIsHidden;
        private Label lbSWMaxJerk;
        private TextBox tbSWMaxJerk;
        private ErrorProvider epCAJerk;
        /// <summary>
        /// Built once in the constructor and then walked in full by every read and write.
        /// </summary>
        private List<IParamBinder> m_paramBinders;
        #endregion
    }
}
