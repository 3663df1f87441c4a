/*
 * Binds an axis editor page to a limits-and-stopping parameter model, copying values both ways
 * between the model and the spinners, check boxes and combo boxes built in InitializeComponent.
 * Register must run first: it builds the model, the update handler and the connector references,
 * hides the drive-only groups for other axis types, and fills every control. Control events write
 * straight into the model, and model PropertyChanged events come back through ApplyValuesToUi,
 * which refreshes only the controls tied to the named property. Task objects being added, changed,
 * removed or renamed anywhere in the project re-run the cycle-rate branch. Unregister detaches
 * every event hooked here.
 */
using FenveZa.ElreVia.Plugins.Common;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.TaskConfig;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.ExtensionMethods;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Axis;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Models;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.EditorPages
{
    public partial class AxisLimitsErrorStopPage : UserControl, Util.IAxisEditorPage
    {
        #region public properties

        #region IEditorPage members

        /// <summary>
        /// Hands the hosting editor this user control itself as the page content.
        /// </summary>
        public System.Windows.Forms.Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// No page icon is supplied; the getter returns null.
        /// </summary>
        public System.Drawing.Icon Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Fixed key the editor uses to tell this page apart from other axis pages.
        /// </summary>
        public string PageIdentifier
        {
            get
            {
                return "AxisLimitsErrorStop";
            }
        }

        /// <summary>
        /// Caption shown for the page in the editor.
        /// </summary>
        public string PageName
        {
            get
            {
                return "Profiles and Stopping";
            }
        }

        #endregion

        #endregion

        #region constructors and initialization

        /// <summary>
        /// Set once in Register from the device identification; it picks which groups are visible
        /// and which branch of ApplyValuesToUi runs.
        /// </summary>
        private Axis.AxisType _axisType;
        /// <summary>
        /// Created in Register; every control handler dereferences it, so no handler may run before
        /// Register.
        /// </summary>
        private Models.LimitsErrorStopParameterModel _configModel;
        /// <summary>
        /// Connector of the edited device, passed into every SetupSpinner call.
        /// </summary>
        private _3S.ElreVia.DeviceObject.IConnector _connector;
        /// <summary>
        /// Device object behind the connector, used for the axis type and for the scheduling-state
        /// check.
        /// </summary>
        private _3S.ElreVia.DeviceObject.IDeviceObject _connectorObject;
        /// <summary>
        /// Owns loading and saving of the model for the editor; Reload and Save only delegate to
        /// it.
        /// </summary>
        private Util.UpdateHandler _updateHandler;

        /// <summary>
        /// Builds the controls before anything else, because the warning providers set below are
        /// created by InitializeComponent.
        /// </summary>
        public AxisLimitsErrorStopPage()
        {
            InitializeComponent();
            // ObjectMgr is reached through a static property, so its events hold delegates to this
            // page until Unregister removes all four.
            _3S.ElreVia.Core.SystemInstances.ObjectMgr.ObjectAdded += this.ObjectMgr_ObjectAdded;
            _3S.ElreVia.Core.SystemInstances.ObjectMgr.ObjectRemoved += this.ObjectMgr_ObjectRemoved;
            _3S.ElreVia.Core.SystemInstances.ObjectMgr.ObjectModified += this.ObjectMgr_ObjectModified;
            _3S.ElreVia.Core.SystemInstances.ObjectMgr.ObjectRenamed += this.ObjectMgr_ObjectRenamed;

            // Both warning providers show the same warning bitmap converted to an icon instead of
            // the default error icon.
            errorProviderWarning3.Icon = Properties.Resources.WarningHS.ToIcon();
            errorProviderWarning4.Icon = Properties.Resources.WarningHS.ToIcon();
        }

        /// <summary>
        /// Any model property change is routed to the partial refresh, with the property name
        /// choosing which controls are rewritten.
        /// </summary>
        private void _configModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ApplyValuesToUi(e.PropertyName);
        }
        #endregion

        #region methods

        /// <summary>
        /// Writes the flag to the model, then enables or disables the lag label, spinner and unit
        /// label together so they match the check box.
        /// </summary>
        private void checkBoxEnablePositionLagMonitoring_CheckedChanged(object sender, EventArgs e)
        {
            _configModel.EnablePositionLagMonitoring = checkBoxEnablePositionLagMonitoring.Checked;
            this.labelMaximumPositionLag.Enabled = checkBoxEnablePositionLagMonitoring.Checked;
            this.numericUpDownMaximumPositionLag.Enabled = checkBoxEnablePositionLagMonitoring.Checked;
            this.labelMaximumPositionLagUserUnits.Enabled = checkBoxEnablePositionLagMonitoring.Checked;
        }

        /// <summary>
        /// Only the spinner follows the check box here; the limit labels stay enabled.
        /// </summary>
        private void checkBoxEnableNegativeSoftwareLimits_CheckedChanged(object sender, EventArgs e)
        {
            _configModel.EnableNegativeSoftwareLimit = checkBoxEnableNegativeSoftwareLimits.Checked;
            this.numericUpDownNegativeLimits.Enabled = checkBoxEnableNegativeSoftwareLimits.Checked;
        }

        /// <summary>
        /// Same as the negative case: model flag first, then the spinner's Enabled state.
        /// </summary>
        private void checkBoxEnablePositiveSoftwareLimits_CheckedChanged(object sender, EventArgs e)
        {
            _configModel.EnablePositiveSoftwareLimit = checkBoxEnablePositiveSoftwareLimits.Checked;
            this.numericUpDownPositiveLimit.Enabled = checkBoxEnablePositiveSoftwareLimits.Checked;
        }

        /// <summary>
        /// The selected index is stored as the mode value, so the order of the items set in
        /// InitializeComponent is the mapping: index 0 for the first item, index 1 for the second.
        /// Reordering the items changes what gets saved.
        /// </summary>
        private void comboBoxErrorStopMode_TextChanged(object sender, EventArgs e)
        {
            _configModel.ErrorStopMode = comboBoxErrorStopMode.SelectedIndex;
        }

        /// <summary>
        /// Same index-as-value mapping as the error stop mode.
        /// </summary>
        private void comboBoxHardwareLimitStopMode_TextChanged(object sender, EventArgs e)
        {
            _configModel.HardwareLimitStopMode = comboBoxHardwareLimitStopMode.SelectedIndex;
        }

        /// <summary>
        /// Same index-as-value mapping; the KeyUp event is wired to this handler too.
        /// </summary>
        private void comboBoxSoftwareLimitStopMode_TextChanged(object sender, EventArgs e)
        {
            _configModel.SoftwareLimitStopMode = comboBoxSoftwareLimitStopMode.SelectedIndex;
        }

        /// <summary>
        /// Each spinner handler stores RoundedValue rather than Value, and fires as well when
        /// ApplyValuesToUi sets the spinner.
        /// </summary>
        private void numericUpDownHomingAcceleration_ValueChanged(object sender, EventArgs e)
        {
            _configModel.HomingAcceleration = numericUpDownHomingAcceleration.RoundedValue;
        }

        private void numericUpDownHomingDeceleration_ValueChanged(object sender, EventArgs e)
        {
            _configModel.HomingDeceleration = numericUpDownHomingDeceleration.RoundedValue;
        }

        private void numericUpDownHomingJerk_ValueChanged(object sender, EventArgs e)
        {
            _configModel.HomingJerk = numericUpDownHomingJerk.RoundedValue;
        }

        /// <summary>
        /// Also feeds the trapezoid diagram indirectly: the model change comes back through
        /// PropertyChanged and ApplyValuesToUi updates MaxAcceleration.
        /// </summary>
        private void numericUpDownMaximumApplicationAcceleration_ValueChanged(object sender, EventArgs e)
        {
            _configModel.MaxAccelerationAppl = numericUpDownMaximumApplicationAcceleration.RoundedValue;
        }

        private void numericUpDownMaximumApplicationDeceleration_ValueChanged(object sender, EventArgs e)
        {
            _configModel.MaxDecelerationAppl = numericUpDownMaximumApplicationDeceleration.RoundedValue;
        }

        private void numericUpDownMaximumApplicationJerk_ValueChanged(object sender, EventArgs e)
        {
            _configModel.MaxJerkAppl = numericUpDownMaximumApplicationJerk.RoundedValue;
        }

        /// <summary>
        /// The velocity value reaches the diagram the same way, through the MaxVelocityAppl branch
        /// of ApplyValuesToUi.
        /// </summary>
        private void numericUpDownMaximumApplicationVelocity_ValueChanged(object sender, EventArgs e)
        {
            _configModel.MaxVelocityAppl = numericUpDownMaximumApplicationVelocity.RoundedValue;
        }

        private void numericUpDownMaximumPositionLag_ValueChanged(object sender, EventArgs e)
        {
            _configModel.MaxPositionLag = numericUpDownMaximumPositionLag.RoundedValue;
        }

        /// <summary>
        /// The model property name differs from the spinner name: NegativeSoftwareLimitPosition.
        /// </summary>
        private void numericUpDownNegativeLimits_ValueChanged(object sender, EventArgs e)
        {
            _configModel.NegativeSoftwareLimitPosition = numericUpDownNegativeLimits.RoundedValue;
        }

        private void numericUpDownProfiledStopDeceleration_ValueChanged(object sender, EventArgs e)
        {
            _configModel.StopDeceleration = numericUpDownProfiledStopDeceleration.RoundedValue;
        }

        private void numericUpDownProfiledStopJerk_ValueChanged(object sender, EventArgs e)
        {
            _configModel.StopJerk = numericUpDownProfiledStopJerk.RoundedValue;
        }

        private void numericUpDownPositiveLimit_ValueChanged(object sender, EventArgs e)
        {
            _configModel.PositiveSoftwareLimitPosition = numericUpDownPositiveLimit.RoundedValue;
        }

        /// <summary>
        /// Only task objects matter; the cycle-rate branch re-checks the scheduling state, which
        /// can add or clear the homing warnings.
        /// </summary>
        private void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
        {
            if (ProjectHelper.IsObjectOfType<_3S.ElreVia.TaskConfig.ITaskObject>(e.ObjectGuid))
            {
                ApplyValuesToUi("CycleRate");
            }
        }

        /// <summary>
        /// Any change to a task object re-evaluates the same warning branch.
        /// </summary>
        private void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            if (ProjectHelper.IsObjectOfType<_3S.ElreVia.TaskConfig.ITaskObject>(e.ObjectGuid))
            {
                ApplyValuesToUi("CycleRate");
            }
        }

        /// <summary>
        /// Tests the MetaObject carried by the event instead of a GUID, unlike the other three
        /// handlers.
        /// </summary>
        private void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            if (ProjectHelper.IsObjectOfType<_3S.ElreVia.TaskConfig.ITaskObject>(e.MetaObject))
            {
                ApplyValuesToUi("CycleRate");
            }
        }

        /// <summary>
        /// Renames of task objects also trigger the cycle-rate refresh.
        /// </summary>
        private void ObjectMgr_ObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            if (ProjectHelper.IsObjectOfType<_3S.ElreVia.TaskConfig.ITaskObject>(e.ObjectGuid))
            {
                ApplyValuesToUi("CycleRate");
            }
        }

        /// <summary>
        /// A null name makes every IsNullOrEmpty test below pass, so this overload rewrites every
        /// control; Register uses it for the first fill.
        /// </summary>
        private void ApplyValuesToUi()
        {
            ApplyValuesToUi(null);
        }

        /// <summary>
        /// Each block checks whether paramName is empty or one of the properties it depends on, so
        /// a single property change touches only its own controls. For example, "UserUnitsName"
        /// updates only the unit captions in the two unit blocks.
        /// </summary>
        private void ApplyValuesToUi(string paramName)
        {
            // Turned off for the whole refresh and restored in finally, so an exception part way
            // through still leaves it on. The control handlers fire as values are set below and
            // write back into the model while it is off.
            _configModel.EnableEvents = false;

            try
            {
                if (string.IsNullOrEmpty(paramName) ||
                    paramName == "CycleRate" ||
                    paramName == "EnableSRamps")
                {
                    // CRefs #184313, #183388 - highlight when the controller won't be capable of processing homing fast enough due to jerk
                    bool homingTooFast = false;
                    // Both providers are cleared first, so a warning from an earlier run
                    // disappears once the state no longer reports TooFast or S-ramps are off.
                    errorProviderWarning3.Clear();
                    errorProviderWarning4.Clear();
                    // The scheduling check runs only with S-ramps on; otherwise homingTooFast
                    // stays false and no warning is shown.
                    if (_configModel.EnableSRamps)
                    {
                        // The three out values are discarded; only the returned state is compared
                        // with TooFast.
                        homingTooFast = HelperMethods.GetSchedulingState(_connectorObject, false, out _, out _, out _) == SchedulingState.TooFast;

                        if (homingTooFast)
                        {
                            // Warning icons go to the left of the homing jerk and stop jerk
                            // spinners with 6 pixels of padding, each from its own provider.
                            this.errorProviderWarning3.SetError(numericUpDownHomingJerk, Resources.SampleRate_HomingTooFast_SRamps);
                            this.errorProviderWarning3.SetIconAlignment(numericUpDownHomingJerk, ErrorIconAlignment.MiddleLeft);
                            this.errorProviderWarning3.SetIconPadding(numericUpDownHomingJerk, 6);
                            this.errorProviderWarning4.SetError(numericUpDownProfiledStopJerk, Resources.SampleRate_HomingStopTooFast_SRamps);
                            this.errorProviderWarning4.SetIconAlignment(numericUpDownProfiledStopJerk, ErrorIconAlignment.MiddleLeft);
                            this.errorProviderWarning4.SetIconPadding(numericUpDownProfiledStopJerk, 6);
                        }
                    }

                    // All jerk fields follow EnableSRamps; the homing jerk fields are also
                    // disabled while homingTooFast is true.
                    this.labelMaximumApplicationJerk.Enabled = _configModel.EnableSRamps;
                    this.numericUpDownMaximumApplicationJerk.Enabled = _configModel.EnableSRamps;
                    this.labelMaximumApplicationJerkUserUnits.Enabled = _configModel.EnableSRamps;
                    this.labelProfiledStopJerk.Enabled = _configModel.EnableSRamps;
                    this.numericUpDownProfiledStopJerk.Enabled = _configModel.EnableSRamps;
                    this.labelProfiledStopJerkUserUnits.Enabled = _configModel.EnableSRamps;
                    this.labelHomingJerk.Enabled = _configModel.EnableSRamps && !homingTooFast;
                    this.numericUpDownHomingJerk.Enabled = _configModel.EnableSRamps && !homingTooFast;
                    this.labelHomingJerkUserUnits.Enabled = _configModel.EnableSRamps && !homingTooFast;
                }

                // Ranges depend on both the decimal places and the S-ramp flag, so either change
                // redoes the bounds.
                if (string.IsNullOrEmpty(paramName) ||
                    paramName == "DecimalPlaces" ||
                    paramName == "EnableSRamps")
                {
                    // Velocity runs from 0 up to Power31Decimal divided by
                    // DecimalPlacesPowerMinus1.
                    HelperMethods.SetupSpinner(numericUpDownMaximumApplicationVelocity, 0m, (HelperMethods.Power31Decimal / _configModel.DecimalPlacesPowerMinus1), toolTip,
                                               _connector, 450000021L, _configModel.DecimalPlaces, false);
                    // Acceleration and deceleration start at 1 divided by
                    // DecimalPlacesPowerMinus3, so zero is below the range, and end at
                    // Power30Decimal divided by the same factor.
                    HelperMethods.SetupSpinner(numericUpDownMaximumApplicationAcceleration, (1.0m / _configModel.DecimalPlacesPowerMinus3), (HelperMethods.Power30Decimal / (_configModel.DecimalPlacesPowerMinus3)), toolTip,
                                               _connector, 450000022L, _configModel.DecimalPlaces, false);
                    HelperMethods.SetupSpinner(numericUpDownMaximumApplicationDeceleration, (1.0m / _configModel.DecimalPlacesPowerMinus3), (HelperMethods.Power30Decimal / (_configModel.DecimalPlacesPowerMinus3)), toolTip,
                                               _connector, 450000023L, _configModel.DecimalPlaces, false);
                    // With S-ramps off the lower bound drops to 0; with them on it is 1 divided by
                    // DecimalPlacesPowerMinus5. The upper bound does not depend on the flag.
                    HelperMethods.SetupSpinner(numericUpDownMaximumApplicationJerk, !_configModel.EnableSRamps ? 0m : (1.0m / _configModel.DecimalPlacesPowerMinus5), (HelperMethods.Power30Decimal / _configModel.DecimalPlacesPowerMinus5), toolTip,
                                               _connector, 450000024L, _configModel.DecimalPlaces, false);
                    HelperMethods.SetupSpinner(numericUpDownProfiledStopDeceleration, (1.0m / _configModel.DecimalPlacesPowerMinus3), (HelperMethods.Power30Decimal / (_configModel.DecimalPlacesPowerMinus3)), toolTip,
                                               _connector, 450000025L, _configModel.DecimalPlaces, false);
                    HelperMethods.SetupSpinner(numericUpDownProfiledStopJerk, !_configModel.EnableSRamps ? 0m : (1.0m / _configModel.DecimalPlacesPowerMinus5), (HelperMethods.Power30Decimal / _configModel.DecimalPlacesPowerMinus5), toolTip,
                                               _connector, 450000048L, _configModel.DecimalPlaces, false);

                    // The diagram takes the decimal places as int and must have its captions
                    // redrawn after the change.
                    this.trapezoidDiagram.DecimalPlaces = (int)_configModel.DecimalPlaces;
                    this.trapezoidDiagram.RefreshCaptions();
                }

                if (string.IsNullOrEmpty(paramName) ||
                    paramName == "UserUnitsName")
                {
                    // Each format string from the resources takes the unit name as its only
                    // argument, giving per second, per second squared and per second cubed
                    // captions.
                    this.labelMaximumApplicationVelocityUserUnits.Text = string.Format(Resources.UserUnitsPerSecond, _configModel.UserUnitsName);
                    this.labelMaximumApplicationAccelerationUserUnits.Text = string.Format(Resources.UserUnitsPerSecond2, _configModel.UserUnitsName);
                    this.labelMaximumApplicationDecelerationUserUnits.Text = string.Format(Resources.UserUnitsPerSecond2, _configModel.UserUnitsName);
                    this.labelMaximumApplicationJerkUserUnits.Text = string.Format(Resources.UserUnitsPerSecond3, _configModel.UserUnitsName);
                    this.labelProfiledStopDecelerationUserUnits.Text = string.Format(Resources.UserUnitsPerSecond2, _configModel.UserUnitsName);
                    this.labelProfiledStopJerkUserUnits.Text = string.Format(Resources.UserUnitsPerSecond3, _configModel.UserUnitsName);

                    // The diagram's unit text is built here as the unit name plus "/s".
                    this.trapezoidDiagram.ApplicationUnits = _configModel.UserUnitsName + "/s";
                    this.trapezoidDiagram.RefreshCaptions();
                }

                if (string.IsNullOrEmpty(paramName) ||
                    paramName == "MaxVelocityAppl")
                {
                    // Each value block copies the model value into the spinner by property name;
                    // velocity, acceleration and deceleration are also pushed into the diagram,
                    // while jerk is not.
                    HelperMethods.SetSpinnerValue(this.numericUpDownMaximumApplicationVelocity, _configModel, "MaxVelocityAppl", true);
                    this.trapezoidDiagram.MaxVelocity = _configModel.MaxVelocityAppl;
                }

                if (string.IsNullOrEmpty(paramName) ||
                    paramName == "MaxAccelerationAppl")
                {
                    HelperMethods.SetSpinnerValue(this.numericUpDownMaximumApplicationAcceleration, _configModel, "MaxAccelerationAppl", true);
                    this.trapezoidDiagram.MaxAcceleration = _configModel.MaxAccelerationAppl;
                }

                if (string.IsNullOrEmpty(paramName) ||
                    paramName == "MaxDecelerationAppl")
                {
                    HelperMethods.SetSpinnerValue(this.numericUpDownMaximumApplicationDeceleration, _configModel, "MaxDecelerationAppl", true);
                    this.trapezoidDiagram.MaxDeceleration = _configModel.MaxDecelerationAppl;
                }

                if (string.IsNullOrEmpty(paramName) ||
                    paramName == "MaxJerkAppl")
                {
                    HelperMethods.SetSpinnerValue(this.numericUpDownMaximumApplicationJerk, _configModel, "MaxJerkAppl", true);
                }

                if (string.IsNullOrEmpty(paramName) ||
                    paramName == "StopDeceleration")
                {
                    HelperMethods.SetSpinnerValue(this.numericUpDownProfiledStopDeceleration, _configModel, "StopDeceleration", true);
                }

                if (string.IsNullOrEmpty(paramName) ||
                    paramName == "StopJerk")
                {
                    HelperMethods.SetSpinnerValue(this.numericUpDownProfiledStopJerk, _configModel, "StopJerk", true);
                }

                // Homing, software limits, position lag and the hardware and software stop modes
                // exist only for Drive and Remote axes, matching the visibility set in Register.
                if (_axisType == AxisType.Drive ||
                    _axisType == AxisType.Remote)
                {
                    if (string.IsNullOrEmpty(paramName) ||
                        paramName == "DecimalPlaces" ||
                        paramName == "EnableSRamps")
                    {
                        // Homing spinners use the same bounds as the application acceleration and
                        // jerk spinners.
                        HelperMethods.SetupSpinner(numericUpDownHomingAcceleration, (1.0m / _configModel.DecimalPlacesPowerMinus3), (HelperMethods.Power30Decimal / _configModel.DecimalPlacesPowerMinus3), toolTip,
                                               _connector, 450000034L, _configModel.DecimalPlaces, false);
                        HelperMethods.SetupSpinner(numericUpDownHomingDeceleration, (1.0m / _configModel.DecimalPlacesPowerMinus3), (HelperMethods.Power30Decimal / _configModel.DecimalPlacesPowerMinus3), toolTip,
                                               _connector, 450000035L, _configModel.DecimalPlaces, false);
                        HelperMethods.SetupSpinner(numericUpDownHomingJerk, !_configModel.EnableSRamps ? 0m : (1.0m / _configModel.DecimalPlacesPowerMinus5), (HelperMethods.Power30Decimal / _configModel.DecimalPlacesPowerMinus5), toolTip,
                                               _connector, 450000049L, _configModel.DecimalPlaces, false);
                        // Position lag is divided by DecimalPlacesPower rather than a "Minus"
                        // variant and starts at 0.
                        HelperMethods.SetupSpinner(numericUpDownMaximumPositionLag, 0m, (HelperMethods.Power31Decimal / _configModel.DecimalPlacesPower), toolTip,
                                               _connector, 450000028L, _configModel.DecimalPlaces, false);
                    }

                    if (string.IsNullOrEmpty(paramName) ||
                        paramName == "DecimalPlaces" ||
                        paramName == "EnableRollover" ||
                        paramName == "RollOverLimit")
                    {
                        // With rollover the limits must stay inside the rollover range; one least
                        // step is taken off the rollover limit and the range spans from 0 to that
                        // value in whichever direction it lies. For example, RollOverLimit 360
                        // with DecimalPlacesPower 100 gives limit 359.99 and range 0 to 359.99,
                        // while -5 gives -5.01 to 0.
                        if (_configModel.EnableRollover)
                        {
                            decimal limit = _configModel.RollOverLimit - (1m / _configModel.DecimalPlacesPower);
                            decimal lowerLimit = Math.Min(0m, limit);
                            decimal upperLimit = Math.Max(0m, limit);
                            HelperMethods.SetupSpinner(numericUpDownPositiveLimit, lowerLimit, upperLimit, toolTip,
                                                   _connector, 450000026L, _configModel.DecimalPlaces, false);
                            HelperMethods.SetupSpinner(numericUpDownNegativeLimits, lowerLimit, upperLimit, toolTip,
                                                   _connector, 450000027L, _configModel.DecimalPlaces, false);
                        }
                        else
                        {
                            // Without rollover both limits get the same symmetric range of plus or
                            // minus Power31Decimal divided by DecimalPlacesPower.
                            HelperMethods.SetupSpinner(numericUpDownPositiveLimit, -(HelperMethods.Power31Decimal / _configModel.DecimalPlacesPower), HelperMethods.Power31Decimal / _configModel.DecimalPlacesPower, toolTip,
                                                   _connector, 450000026L, _configModel.DecimalPlaces, false);
                            HelperMethods.SetupSpinner(numericUpDownNegativeLimits, -(HelperMethods.Power31Decimal / _configModel.DecimalPlacesPower), HelperMethods.Power31Decimal / _configModel.DecimalPlacesPower, toolTip,
                                                   _connector, 450000027L, _configModel.DecimalPlaces, false);
                        }
                    }

                    if (string.IsNullOrEmpty(paramName) ||
                        paramName == "UserUnitsName")
                    {
                        // Position-type values show the bare unit name, with no per-second format.
                        this.labelPositiveLimitUserUnits.Text = _configModel.UserUnitsName;
                        this.labelNegativeLimitsUserUnits.Text = _configModel.UserUnitsName;
                        this.labelMaximumPositionLagUserUnits.Text = _configModel.UserUnitsName;
                        this.labelHomingAccelerationUserUnits.Text = string.Format(Resources.UserUnitsPerSecond2, _configModel.UserUnitsName);
                        this.labelHomingDecelerationUserUnits.Text = string.Format(Resources.UserUnitsPerSecond2, _configModel.UserUnitsName);
                        this.labelHomingJerkUserUnits.Text = string.Format(Resources.UserUnitsPerSecond3, _configModel.UserUnitsName);
                    }

                    if (string.IsNullOrEmpty(paramName) ||
                        paramName == "HardwareLimitStopMode")
                    {
                        // The model value is cast to int and used as the list index, the reverse
                        // of the combo box handlers.
                        HelperMethods.SetComboBoxSelectedIndex(comboBoxHardwareLimitStopMode, (int)_configModel.HardwareLimitStopMode);
                    }

                    if (string.IsNullOrEmpty(paramName) ||
                        paramName == "SoftwareLimitStopMode")
                    {
                        HelperMethods.SetComboBoxSelectedIndex(comboBoxSoftwareLimitStopMode, (int)_configModel.SoftwareLimitStopMode);
                    }

                    if (string.IsNullOrEmpty(paramName) ||
                        paramName == "ErrorStopMode")
                    {
                        HelperMethods.SetComboBoxSelectedIndex(comboBoxErrorStopMode, (int)_configModel.ErrorStopMode);
                    }

                    if (string.IsNullOrEmpty(paramName) ||
                        paramName == "EnablePositiveSoftwareLimit")
                    {
                        // Setting Checked raises CheckedChanged only when the value actually
                        // changes, and that handler is what updates the spinner's Enabled state.
                        checkBoxEnablePositiveSoftwareLimits.Checked = _configModel.EnablePositiveSoftwareLimit;
                    }

                    if (string.IsNullOrEmpty(paramName) ||
                        paramName == "EnableNegativeSoftwareLimit")
                    {
                        checkBoxEnableNegativeSoftwareLimits.Checked = _configModel.EnableNegativeSoftwareLimit;
                    }

                    if (string.IsNullOrEmpty(paramName) ||
                        paramName == "PositiveSoftwareLimitPosition")
                    {
                        HelperMethods.SetSpinnerValue(this.numericUpDownPositiveLimit, _configModel, "PositiveSoftwareLimitPosition", true);
                    }

                    if (string.IsNullOrEmpty(paramName) ||
                        paramName == "NegativeSoftwareLimitPosition")
                    {
                        HelperMethods.SetSpinnerValue(this.numericUpDownNegativeLimits, _configModel, "NegativeSoftwareLimitPosition", true);
                    }

                    if (string.IsNullOrEmpty(paramName) ||
                        paramName == "EnablePositionLagMonitoring")
                    {
                        checkBoxEnablePositionLagMonitoring.Checked = _configModel.EnablePositionLagMonitoring;
                    }

                    if (string.IsNullOrEmpty(paramName) ||
                        paramName == "MaxPositionLag")
                    {
                        HelperMethods.SetSpinnerValue(this.numericUpDownMaximumPositionLag, _configModel, "MaxPositionLag", true);
                    }

                    if (string.IsNullOrEmpty(paramName) ||
                        paramName == "HomingAcceleration")
                    {
                        HelperMethods.SetSpinnerValue(this.numericUpDownHomingAcceleration, _configModel, "HomingAcceleration", true);
                    }

                    if (string.IsNullOrEmpty(paramName) ||
                        paramName == "HomingDeceleration")
                    {
                        HelperMethods.SetSpinnerValue(this.numericUpDownHomingDeceleration, _configModel, "HomingDeceleration", true);
                    }

                    if (string.IsNullOrEmpty(paramName) ||
                        paramName == "HomingJerk")
                    {
                        HelperMethods.SetSpinnerValue(this.numericUpDownHomingJerk, _configModel, "HomingJerk", true);
                    }
                }
                else
                // AxisType.Virtual
                if (_axisType == AxisType.Virtual)
                {
                    if (string.IsNullOrEmpty(paramName) ||
                        paramName == "ErrorStopMode")
                    {
                        HelperMethods.SetComboBoxSelectedIndex(comboBoxErrorStopMode, (int)_configModel.ErrorStopMode);
                    }
                }

                // Decimal places go to every NumericUpDown placed directly inside one of the
                // page's top-level containers; controls nested deeper, such as inside the diagram
                // panel, are not searched.
                if (string.IsNullOrEmpty(paramName) ||
                    paramName == "DecimalPlaces")
                {
                    foreach (Control ctrl in this.Controls)
                    {
                        if (ctrl.HasChildren)
                        {
                            foreach (System.Windows.Forms.NumericUpDown numericUpDown in ctrl.Controls.OfType<NumericUpDown>())
                            {
                                HelperMethods.SetSpinnerDecimalPlaces(numericUpDown, _configModel.DecimalPlaces);
                            }
                        }
                    }
                }
            }
            finally
            {
                _configModel.EnableEvents = true;
            }
        }

        /// <summary>
        /// Must run before any other member touches the model: it creates it, hooks its changes,
        /// and wraps it in the update handler for this editor.
        /// </summary>
        public void Register(IConnectorEditor editor)
        {
            _configModel = new Models.LimitsErrorStopParameterModel();
            _configModel.PropertyChanged += _configModel_PropertyChanged;
            _updateHandler = new Util.UpdateHandler(editor, _configModel);

            // The second argument passed to GetConnector is false; the device object found here
            // supplies both the axis type and the scheduling check.
            _connector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
            _connectorObject = _connector.GetDeviceObject();

            _axisType = HelperMethods.DeviceTypeToAxisType(_connectorObject.DeviceIdentification.Type);
            // Drive and Remote axes show every group and stop mode; any other type keeps only the
            // application limits, stop profile and error stop mode.
            this.expandableGroupBoxHomingProfile.Visible = _axisType == AxisType.Drive || _axisType == AxisType.Remote;
            this.expandableGroupBoxSoftwareLimits.Visible = _axisType == AxisType.Drive || _axisType == AxisType.Remote;
            this.expandableGroupBoxPositionLag.Visible = _axisType == AxisType.Drive || _axisType == AxisType.Remote;
            this.labelHardwareLimitStopMode.Visible = _axisType == AxisType.Drive || _axisType == AxisType.Remote;
            this.comboBoxHardwareLimitStopMode.Visible = _axisType == AxisType.Drive || _axisType == AxisType.Remote;
            this.labelSoftwareLimitStopMode.Visible = _axisType == AxisType.Drive || _axisType == AxisType.Remote;
            this.comboBoxSoftwareLimitStopMode.Visible = _axisType == AxisType.Drive || _axisType == AxisType.Remote;

            // A full refresh runs only after _axisType is set, because the refresh branches on it.
            ApplyValuesToUi();
        }

        /// <summary>
        /// Reloading goes through the update handler, which holds the model; the resulting property
        /// changes repaint the page.
        /// </summary>
        public void Reload()
        {
            _updateHandler.Reload();
        }

        /// <summary>
        /// The commit flag is passed through unchanged to the update handler.
        /// </summary>
        public void Save(bool commit)
        {
            _updateHandler.Save(commit);
        }

        /// <summary>
        /// Undoes Register and the constructor; the null checks allow this to run even when
        /// Register never created the handler or the model.
        /// </summary>
        public void Unregister(IConnectorEditor editor)
        {
            _updateHandler?.Dispose();

            if (_configModel != null)
            {
                _configModel.PropertyChanged -= _configModel_PropertyChanged;
            }

            // Detaches the four object-manager handlers added in the constructor, so the static
            // manager no longer holds this page.
            _3S.ElreVia.Core.SystemInstances.ObjectMgr.ObjectAdded -= this.ObjectMgr_ObjectAdded;
            _3S.ElreVia.Core.SystemInstances.ObjectMgr.ObjectModified -= this.ObjectMgr_ObjectModified;
            _3S.ElreVia.Core.SystemInstances.ObjectMgr.ObjectRemoved -= this.ObjectMgr_ObjectRemoved;
            _3S.ElreVia.Core.SystemInstances.ObjectMgr.ObjectRenamed -= this.ObjectMgr_ObjectRenamed;
        }

        #endregion
    }
}
