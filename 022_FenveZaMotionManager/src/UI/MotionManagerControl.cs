/*
 * Shows a WinForms panel for editing jog, home and position motion parameters, and sends them with
 * motion commands to a controller through an ECMPRequestQueue. Initialize sorts the helper's
 * parameter list into three sets by the text before the first underscore. Each field is tied to
 * its parameter only by name: a control called X_Ctrl edits parameter X. Field edits flow through
 * Control_UIValueChanged, which scales the spinner value by DecimalPlaces into the parameter's
 * integer value, and UpdateUI pushes parameter values back into the fields. Commands are written
 * only after Initialize has run, and only through the queue that enabling the control creates
 * alongside a heartbeat timer. Handlers of MotionManagerCommandExecuting can cancel a command or
 * swap it for another before it is written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
//Comms Server Namespaces
using FenveZa.CommsServer;

using FenveZa.MotionManager.Comms;
using FenveZa.MotionManager.Common;
using FenveZa.MotionManager.Common.Interfaces;
using FenveZa.MotionManager.Parameter;
using FenveZa.MotionManager.Common.Controls;

using Timer = System.Windows.Forms.Timer;

namespace FenveZa.MotionManager.UI
{
    /// <summary>
    /// UI control to handle Motion Manager Parameters
    /// </summary>
    public class MotionManagerControl : UserControl
    {
        /// <summary>
        /// Menu number placed in every ParameterID built by GetParamID, so every parameter this
        /// control writes is addressed in this one menu.
        /// </summary>
        private const int ControllerMenu = 60;
        /// <summary>
        /// Designer width of each tab page; any width beyond it is extra space handed to the fields
        /// in MotionManagerControl_TabSizeChanged.
        /// </summary>
        private const int TabPageBaseWidth = 190;
        /// <summary>
        /// Designer width of the spinner and combo fields, restored once a tab shrinks back to the
        /// base width or below.
        /// </summary>
        private const int NudSpinnerMinWidth = 54;
        /// <summary>
        /// Upper limit on a field's width when a wide tab hands it extra space.
        /// </summary>
        private const int FieldMaxSize = 110;

        /// <summary>
        /// Set at the end of Initialize; it makes later Initialize calls return at once and lets
        /// SendCommand write anything.
        /// </summary>
        private bool _initialised;
        /// <summary>
        /// When true, the axis/decimal-places panel is hidden and the DecimalPlaces setter stops
        /// writing back to its spinner.
        /// </summary>
        private bool _autoConfig;
        /// <summary>
        /// Timer ticks since the last heartbeat write; reset to 0 after each one.
        /// </summary>
        private int mCounter;
        /// <summary>
        /// Value written with each heartbeat and incremented after every write, so successive
        /// heartbeats carry 0, 1, 2 and so on.
        /// </summary>
        private int count;
        /// <summary>
        /// Heartbeat timer, created on each enable and disposed on disable or handle destruction.
        /// </summary>
        private Timer _heartbeatTimer;
        /// <summary>
        /// Request queue for all writes; null until the control is first enabled, and replaced by a
        /// new queue on every enable.
        /// </summary>
        private ECMPRequestQueue mQ;
        

        #region Properties

        /// <summary>
        /// Parameters used by the jog commands.
        /// </summary>
        public IMotionManagerParameterSet JogParameters { get; private set; }

        /// <summary>
        /// Parameters used by the home command.
        /// </summary>
        public IMotionManagerParameterSet HomeParameters { get; private set; }

        /// <summary>
        /// Parameters used by the position command.
        /// </summary>
        public IMotionManagerParameterSet PositionParameters { get; private set; }

        /// <summary>
        /// Communications protocol
        /// </summary>
        public FenveZa.CommsServer.Protocol CommsProtocol { get; set; }

        /// <summary>
        /// Communications Address that we are connected to
        /// </summary>
        public FenveZa.CommsServer.CommsAddress CommsAddress { get; set; }

        /// <summary>
        /// The number of decimal places for the Spinner Controls.
        /// </summary>
        public int DecimalPlaces
        {
            get { return _decimalPlaces; }
            set
            {
                // The equality check ends the loop that forms when DecimalPlaces_Ctrl sets this
                // property and the setter writes the value back to that spinner.
                if (_decimalPlaces == value)
                    return;

                _decimalPlaces = value;
                // Changes only each spinner's DecimalPlaces, Increment and Maximum handling, not
                // its Value; going from 2 to 3 places turns an increment of 0.01 into 0.001.
                UpdateSpinnerDPs();

                // Keeps the on-screen spinner in step when the property is set in code; skipped in
                // auto-config mode, where that spinner's panel is hidden.
                if (!_autoConfig && (int)DecimalPlaces_Ctrl.Value != DecimalPlaces)
                {
                    DecimalPlaces_Ctrl.Value = DecimalPlaces;
                }
            }
        }

        /// <summary>
        /// Backing field; 0 unless the constructor is given a value.
        /// </summary>
        private int _decimalPlaces;

        /// <summary>
        /// The axis to control
        /// </summary>
        public int AxisNumber { get; set; }

        /// <summary>
        /// All of the parameter sets that are being exposed.
        /// </summary>
        public IEnumerable<IMotionManagerParameterSet> AllParamSets { get; private set; }

        /// <summary>
        /// All of the parameters that are being exposed.
        /// </summary>
        public IEnumerable<IMotionManagerParameter> AllParameters
        {
            get
            {
                // Builds a new flattened list on every get, in set order Jog, Home, Position; the
                // list is empty before Initialize has created AllParamSets.
                var _allParams = new List<IMotionManagerParameter>();

                if (AllParamSets != null)
                {
                    foreach (var ps in AllParamSets)
                    {
                        foreach (var param in ps.Parameters)
                        {
                            _allParams.Add(param);
                        }
                    }
                }

                return _allParams;
            }
        }


        /// <summary>
        /// When true, motion is stopped when the control handle is destroyed.
        /// </summary>
        public bool StopMotionOnDisposal { get; set; }
        #endregion


        #region Events

        /// <summary>
        /// Event raised when any of the Motion Manager commands are executing.
        /// </summary>
        public event EventHandler<MMCommandExecutingEventArgs> MotionManagerCommandExecuting;

        /// <summary>
        /// Event raised when any of the Motion Manager commands have executed.
        /// </summary>
        public event EventHandler<MMCommandExecutedArgs> MotionManagerCommandExecuted;

        /// <summary>
        /// Event raised when any of the Motion Manager parameters have been changed.
        /// </summary>
        public event EventHandler<MMParamsChangedEventArgs> ParameterValuesChanged;

        #endregion


        #region Constructors

        /// <summary>
        /// Create an instance of the Motion Manager UI Control.
        /// </summary>
        /// <param name="autoConfig"></param>
        /// <param name="autoEnable"></param>
        /// <param name="dp"></param>
        /// <param name="initParams"></param>
        public MotionManagerControl(IEnumerable<IMotionManagerParameter> initParams, bool autoConfig, bool autoEnable, int? dp = null)
        {
            // The designer controls must exist before Initialize, which hides the panel, walks the
            // controls and fills them.
            InitializeComponent();

            // configure based on required UI
            _autoConfig = autoConfig;

            // Without autoEnable nothing starts the heartbeat or the request queue until the owner
            // calls EnableControl(true).
            if(autoEnable)
                this.EnabledChanged += MotionManagerControl_EnabledChanged;

            // Stored in the field, bypassing the setter, so the spinners take their decimal places
            // from the UpdateSpinnerDPs(true) call inside Initialize.
            _decimalPlaces = dp ?? 0;
            StopMotionOnDisposal = false;

            Initialize(initParams);
        }

        /// <summary>
        /// Builds the control with default parameters, the full panel shown, and the heartbeat tied
        /// to the Enabled property.
        /// </summary>
        public MotionManagerControl()
            : this(null, false, true)
        { }

        public MotionManagerControl(int axisNo, int dp, Protocol protocol, CommsAddress address,
                                    IEnumerable<IMotionManagerParameter> initParams, 
                                    bool autoConfig, bool autoEnable)
                                        : this(initParams, autoConfig, autoEnable, dp)
        {
            // These are set after the chained constructor has already run Initialize, which does
            // not read them; they are first used when the queue or a command is created.
            AxisNumber = axisNo;
            CommsProtocol = protocol;
            CommsAddress = address;            
        }


        /// <summary>
        /// Sets up the control. Can be called after construction.
        /// </summary>
        /// <param name="initParams"></param>
        public void Initialize(IEnumerable<IMotionManagerParameter> initParams)
        {            
            // Runs once; otherwise the parameter sets and the event subscriptions made below would
            // be replaced and duplicated.
            if (_initialised)
                return;

            if (_autoConfig)
            {
                // Shrinks the minimum height by the hidden panel's height; with the designer sizes
                // this is 238 − 53 = 185.
                MinimumSize = new Size(MinimumSize.Width, MinimumSize.Height - axisNoAndDPPanel.Height);
                axisNoAndDPPanel.Visible = false;
            }

            List<IMotionManagerParameter> jogPT = new List<IMotionManagerParameter>();
            List<IMotionManagerParameter> homePT = new List<IMotionManagerParameter>();
            List<IMotionManagerParameter> movePT = new List<IMotionManagerParameter>();

            // Each helper entry supplies a key and an initial value. The key's text before the
            // first underscore picks the set, so 'Jog_Speed' goes to Jog, and keys of any other
            // category are dropped.
            foreach (var param in MMHelper.MotionManagerParameters)
            {
                string[] arr = param.Key.Split('_');
                var cat = arr[0];

                // A caller-supplied parameter with the same name takes the place of the default;
                // without one, a default is built from the helper's value.
                var newParam = initParams != null ? initParams.FirstOrDefault(p => p.Name == param.Key) : null;
                var propertyToLink = (newParam != null) ? newParam : GetInitialMotionManagerParameter(param.Key, param.Value);

                switch (cat)
                {
                    case "Jog":
                        jogPT.Add(propertyToLink);
                        break;
                    case "Home":
                        homePT.Add(propertyToLink);
                        break;
                    case "Position":
                        movePT.Add(propertyToLink);
                        break;
                }
            }

            // The set names match the key prefixes, and GetParameterSetFromParam relies on this to
            // find a control's set.
            JogParameters = new MotionManagerParameterSet("Jog", jogPT);
            HomeParameters = new MotionManagerParameterSet("Home", homePT);
            PositionParameters = new MotionManagerParameterSet("Position", movePT);
            AllParamSets = new List<IMotionManagerParameterSet>()
            {
                JogParameters,
                HomeParameters,
                PositionParameters
            };

            // set UIspinner DP only at this point (as otherwise it will update the existing 
            // parameters which will then be updated by the UI
            UpdateSpinnerDPs(true);

            // setup spinner max values.
            foreach (var param in AllParameters)
            {
                // After this, any change to a parameter re-applies its spinner maximum through
                // OnParameterValueChangedFromMax.
                param.ParameterValueChanged += OnParameterValueChangedFromMax;
            }

            // refresh the UI with the new parameter values
            UpdateUI();            
            // Set only after the fields are filled; until then SendCommand does nothing and
            // Initialize may run again.
            _initialised = true; 
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Issues an immediate stop
        /// </summary>
        public void StopMotion()
        {
            // Stop goes through SendNewCommand, writing the command word with the Stop code and
            // then parameter 38 = 1. IntStopCommand then writes the bare axis number through
            // StopCommand. Both pass through the Executing event first, and both do nothing before
            // Initialize.
            SendCommand(MotionManagerCommand.Stop);
            SendCommand(MotionManagerCommand.IntStopCommand);
        }

        /// <summary>
        /// Enable the control
        /// </summary>
        /// <param name="enable"></param>
        public void EnableControl(bool enable)
        {
            // For owners that built the control without autoEnable, this is how the queue and
            // heartbeat are started and stopped.
            if (enable)
                OnControlEnabled();
            else
                OnControlDisabled();
        }

        /// <summary>
        /// Returns parameters by ID.
        /// </summary>
        /// <param name="IDs"></param>
        /// <returns></returns>
        public IEnumerable<IMotionManagerParameter> GetParameters(IEnumerable<long> IDs)
        {
            var returnParams = new List<IMotionManagerParameter>();

            foreach (var param in AllParameters)
            {
                // Results come back in AllParameters order, not in the order of IDs. The loop
                // stops once it has as many matches as requested IDs: asking for two IDs that are
                // both Jog parameters ends the scan before Home and Position are visited.
                if (IDs.Contains(param.ID))
                    returnParams.Add(param);

                if (returnParams.Count() == IDs.Count())
                    break;
            }

            return returnParams;
        }

        /// <summary>
        /// Returns parameters matching the supplied name and type
        /// </summary>
        /// <param name="names"></param>
        /// <returns></returns>
        public IEnumerable<IMotionManagerParameter> GetParameters(IEnumerable<string> names)
        {
            var returnParams = new List<IMotionManagerParameter>();

            foreach (var param in AllParameters)
            {
                // Same scan as the ID overload, matching on Name; names found in no set are simply
                // missing from the result.
                if (names.Contains(param.Name))
                    returnParams.Add(param);

                if (returnParams.Count() == names.Count())
                    break;
            }

            return returnParams;
        }

        public virtual void Save()
        {
            // Raises ParameterValuesChanged with the flag set to true and no parameter, whereas
            // field edits raise it with false and the changed parameter.
            OnParamValuesChanged(new MMParamsChangedEventArgs(true));
        }


        public virtual void RefreshUI()
        {
            // Pushes the current parameter values into the fields. The fields' ValueChanged echoes
            // find equal values and so raise no change events.
            UpdateUI();
        }

        #endregion


        #region Private Methods

        private IMotionManagerParameter GetInitialMotionManagerParameter(string key, int param)
        {
           // Keys containing Reference or Direction pass 0 as the third argument, and all others
           // pass 16667. The fields named for such keys in this layout are combo boxes, which
           // never receive a spinner maximum.
           var max = (key.Contains("Reference") || key.Contains("Direction")) ? 0 : 16667;
            return new MotionManagerParameter(key, param, max);
        }

        private void OnControlEnabled()
        {
            // Builds a new queue for the current CommsAddress, so an address set before enabling
            // takes effect here.
            mQ = new ECMPRequestQueue(CommsAddress);
            mQ.Go();

            // At 100 ms per tick, with a write once mCounter passes 4, a heartbeat goes out every
            // fifth tick, about every 500 ms.
            _heartbeatTimer = new Timer() { Interval = 100 };

            _heartbeatTimer.Tick += (sender2, args) =>
            {
                mCounter += 1;

                if (mCounter > 4)
                {
                    // Send heartbeat
                    ECMPWriteRequest ecmpWriteRequest = new ECMPWriteRequest();
                    // count++ sends the current count and then increments it; this selects the int
                    // overload of CreateParamIDAndValueAndDPs.
                    ecmpWriteRequest.Parameters.Add(CreateParamIDAndValueAndDPs(37, count++));
                    mQ.AddRequest(ecmpWriteRequest);

                    mCounter = 0;
                }
            };

            _heartbeatTimer.Start();
            _heartbeatTimer.Enabled = true;
        }

        private void OnControlDisabled()
        {
            // The Enabled guard makes a second disable, or a disable before any enable, do
            // nothing; mQ is stopped only inside this guard.
            if (_heartbeatTimer != null && _heartbeatTimer.Enabled)
            {
                _heartbeatTimer.Stop();
                _heartbeatTimer.Dispose();

                mQ.Stop();
            }
        }


        void SendCommand(MotionManagerCommand motionCommand)
        {
            // Before Initialize the parameter sets are null, so commands are dropped.
            if (!_initialised)
                return;

            // Let owning form override the command
            MMCommandExecutingEventArgs exArgs = new MMCommandExecutingEventArgs(motionCommand);
            // Handlers may set Cancel or change Command. The branch below reads both back from the
            // args, so a replaced command is what gets sent.
            OnMMCommandExecuting(exArgs);

            if (!exArgs.Cancel)
            {
                // IntStopCommand writes only the axis number. Every other command, Stop included,
                // takes the full path that also writes the command's parameters.
                if (exArgs.Command == MotionManagerCommand.IntStopCommand)
                {
                    StopCommand();
                }
                else
                {
                    SendNewCommand(exArgs.Command);
                }                
            }
        }

        void SendNewCommand(MotionManagerCommand motionCommand)
        {
            MMCommandExecutedArgs exArgs = null;
            try
            {
                // Command word: axis in the low bits, command code shifted left by 4, plus 0xFF00.
                // With axis 2 and a code of 3: 2 + 0x30 + 0xFF00 = 0xFF32. The parts are added, so
                // they stay separate only while both the axis and the code are below 16.
                uint commandValue = 0;
                commandValue += (uint)AxisNumber;
                commandValue += ((uint)motionCommand) << 4;
                commandValue += 0x0000FF00;

                var ecmpCommandRequest = new ECMPWriteRequest();
                // The word is a uint, so the uint overload is used.
                ecmpCommandRequest.Parameters.Add(CreateParamIDAndValueAndDPs(39, commandValue));

                // Create the request for all the param values for the current command
                switch (motionCommand)
                {
                    case MotionManagerCommand.JogForward:
                    case MotionManagerCommand.JogReverse:
                        // Each parameter of the set is added to the same request as the command
                        // word, addressed by its ParameterNo. Values whose text fails Int32
                        // parsing are left out.
                        foreach (var param in JogParameters.Parameters)
                        {
                            int value;
                            if (Int32.TryParse(param.Value.ToString(), out value))
                            {
                                ecmpCommandRequest.Parameters.Add(CreateParamIDAndValueAndDPs(param.ParameterNo, value));
                            }
                        }
                        // goto default shares the enqueue step, so the parameter request is always
                        // queued before the trigger write.
                        goto default;

                    case MotionManagerCommand.Home:
                        foreach (var param in HomeParameters.Parameters)
                        {
                            int value;
                            if (Int32.TryParse(param.Value.ToString(), out value))
                            {
                                ecmpCommandRequest.Parameters.Add(CreateParamIDAndValueAndDPs(param.ParameterNo, value));
                            }
                        }
                        goto default;

                    case MotionManagerCommand.Position:
                        foreach (var param in PositionParameters.Parameters)
                        {
                            int value;
                            if (Int32.TryParse(param.Value.ToString(), out value))
                            {
                                ecmpCommandRequest.Parameters.Add(CreateParamIDAndValueAndDPs(param.ParameterNo, value));
                            }
                        }
                        goto default;

                    case MotionManagerCommand.None:
                    default:
                        // Two separate requests go out in order: first the command word with any
                        // parameters, then parameter 38 set to 1.
                        mQ.AddRequest(ecmpCommandRequest);

                        // inject the motion command after the parameter command
                        ecmpCommandRequest = new ECMPWriteRequest();
                        ecmpCommandRequest.Parameters.Add(CreateParamIDAndValueAndDPs(38, 1));
                        mQ.AddRequest(ecmpCommandRequest);

                        exArgs = new MMCommandExecutedArgs(motionCommand, null);
                        break;
                }
            }
            catch (Exception exc)
            {
                // Any exception is reported through MotionManagerCommandExecuted instead of
                // propagating. This includes the one raised when mQ is still null because the
                // control was never enabled.
                exArgs = new MMCommandExecutedArgs(motionCommand, "Error executing command", new Tuple<bool, Exception>(true, exc));
            }

            // Raised once per call, whether the command succeeded or failed.
            OnMMCommandExecuted(exArgs);
        }

        private void StopCommand()
        {
            MMCommandExecutedArgs exArgs = null;
            try
            {
                // The word has no command code and no 0xFF00 part, only the axis number: axis 2
                // gives 2.
                uint commandValue = 0;
                commandValue += (uint)AxisNumber;

                var ecmpCommandRequest = new ECMPWriteRequest();
                ecmpCommandRequest.Parameters.Add(CreateParamIDAndValueAndDPs(39, commandValue));
                mQ.AddRequest(ecmpCommandRequest);

                ecmpCommandRequest = new ECMPWriteRequest();
                // Same trigger write as in SendNewCommand, queued after the command word.
                ecmpCommandRequest.Parameters.Add(CreateParamIDAndValueAndDPs(38, 1));
                mQ.AddRequest(ecmpCommandRequest);

                exArgs = new MMCommandExecutedArgs(MotionManagerCommand.IntStopCommand, null);
            }
            catch (Exception exc)
            {
                exArgs = new MMCommandExecutedArgs(MotionManagerCommand.IntStopCommand, "Error executing command", new Tuple<bool, Exception>(true, exc));
            }

            OnMMCommandExecuted(exArgs);
        }


        private ParameterIDAndValueAndDPs CreateParamIDAndValueAndDPs(int paramNo, int value)
        {
            // The third argument is 0 for every write this control makes; the value is passed as
            // the raw integer.
            return new ParameterIDAndValueAndDPs(GetParamID(paramNo), new ParameterValue(value), 0);
        }
        
        private ParameterIDAndValueAndDPs CreateParamIDAndValueAndDPs(int paramNo, uint value)
        {
            return new ParameterIDAndValueAndDPs(GetParamID(paramNo), new ParameterValue(value), 0);
        }

        /// <summary>
        /// Every ID uses 255, ControllerMenu and linear addressing; only the parameter number
        /// varies.
        /// </summary>
        private ParameterID GetParamID(int paramNo)
        {
            return new ParameterID(255, ControllerMenu, paramNo, T_PARAMETER_ADDRESSING_SCHEME.LINEAR);
        }


        private IMotionManagerParameterSet GetParameterSetFromParam(string param)
        {
            // 'Home_Direction' gives 'Home', which matches the set of that name built in
            // Initialize.
            var paramCategory = param.Split('_')[0];

            return AllParamSets.FirstOrDefault(ps => ps.Name == paramCategory);
        }

        private IMotionManagerParameter GetParameterFromControl(Control ctrl, out string propertyName)
        {
            // Control 'Jog_Speed_Ctrl' gives 'Jog_Speed', which is looked up in the 'Jog' set. A
            // name with no matching set or parameter, such as 'AxisNo_Ctrl', yields null.
            string propName = propertyName = ctrl.Name.Replace("_Ctrl", "");

            return GetParameterSetFromParam(propName)?.Parameters?.FirstOrDefault(p => p.Name == propName);
        }
        #endregion


        #region UI Update

        private void UpdateUI()
        {
            // Nothing to show before Initialize has built the sets.
            if (AllParamSets != null)
            {
                // revertFromParams true copies parameter values into the fields.
                ScaleUIControlValuesToDP(this, true);
            }
        }

        /// <summary>
        /// Walks the control tree and applies one of two actions to each spinner. With setDPOnly it
        /// sets display precision, and optionally the maximum. Otherwise it converts between the
        /// field and its parameter in the direction revertFromParams gives.
        /// </summary>
        private void ScaleUIControlValuesToDP(Control baseControl, bool revertFromParams = false, bool setDPOnly = false, bool setSpinnerMax = false)
        {
            var spinner = baseControl as NumericUpDown;

            if (spinner != null)
            {
                if (setDPOnly) // don't do any conversion or anything else
                {
                    // The axis and decimal-places spinners hold plain integers and must keep zero
                    // decimal places.
                    if (baseControl.Name != "DecimalPlaces_Ctrl" &&
                        baseControl.Name != "AxisNo_Ctrl")
                    {
                        spinner.DecimalPlaces = DecimalPlaces;
                        // One unit in the last shown place: 2 places give an increment of 0.01,
                        // and 0 places give 1.
                        spinner.Increment = (decimal)(1.0 * Math.Pow(10, -DecimalPlaces));
                        if (setSpinnerMax)
                        {
                            SetNumericUpDownMaxValue(spinner);
                        }
                    }
                }
                else
                {
                    ScaleUIControlValueToDP(baseControl, revertFromParams);  
                }
            }
            else
            {
                var cb = baseControl as ComboBox;

                if (cb != null)
                {
                    // Combo boxes have no decimal places, so a DP-only pass leaves them alone.
                    if (!setDPOnly)
                    {
                        ScaleUIControlValueToDP(baseControl, revertFromParams);
                    }
                }
                else
                {
                    // Each call looks two levels down: it visits each child that has children of
                    // its own and recurses into those children. From this control, that reaches
                    // the axis panel's fields and, through the tab control, the fields on each tab
                    // page.
                    foreach (var c in baseControl?.Controls)
                    {
                        var container = c as Control;
                        if (container != null && container.Controls.Count > 0)
                        {
                            foreach (var c2 in container.Controls)
                            {
                                ScaleUIControlValuesToDP(c2 as Control, revertFromParams, setDPOnly, setSpinnerMax);
                            }
                        }
                    }
                }
            }
        }

        private void UpdateSpinnerDPs(bool updateMaxValue = false)
        {
            // revertFromParams false has no effect here, because setDPOnly skips all value
            // conversion.
            ScaleUIControlValuesToDP(this, false, true, updateMaxValue);
        }

        private void ScaleUIControlValueToDP(Control ctrl, bool revertToUIControl = false)
        {
            if (ctrl == null)
                return;

            // We won't do for the decimal places
            if (ctrl.Name != "DecimalPlaces_Ctrl")
            {
                string propName;
                var parameter = GetParameterFromControl(ctrl, out propName);

                if (parameter != null)
                {
                    var combo = ctrl as ComboBox;
                    if (combo != null)
                    {
                        // scale value for UI
                        if (revertToUIControl)
                        {
                            // Takes the controller value minus the offset, floors it at 0, then
                            // caps it at the last item. For Home_Direction with four items, 12
                            // gives index 2, 5 gives 0 and 20 gives 3.
                            var value = Math.Max(0, parameter.Value - GetCBScaleAddition(propName));
                            var max = combo.Items.Count - 1;

                            if (value > max) { combo.SelectedIndex = max; }
                            else { combo.SelectedIndex = value; }
                        }
                        else // update parameter with new value
                        {
                            // Reverse mapping: index 2 on Home_Direction stores 12. An empty
                            // selection (-1) stores the offset minus 1, for example 9 for
                            // Home_Direction.
                            var otp = combo.SelectedIndex + GetCBScaleAddition(propName);
                            // Only a real change is stored and reported, which keeps the echo from
                            // UpdateUI from raising change events.
                            if (parameter.Value != otp)
                            {
                                parameter.Value = otp;
                                OnParamValuesChanged(new MMParamsChangedEventArgs(false, parameter));
                            }
                        }
                    }
                    else
                    {
                        var numeric = ctrl as NumericUpDown;

                        if (numeric != null)
                        {
                            // scale values for UI
                            if (revertToUIControl)
                            {
                                // Raw integer to display value: 1234 at 2 places shows 12.34.
                                numeric.Value = parameter.Value / (decimal)Math.Pow(10, DecimalPlaces);
                            }
                            else // update parameter with new value
                            {
                                // Display value back to raw: 12.34 at 2 places stores 1234. The
                                // int cast drops digits beyond the scale, so 12.349 would also
                                // store 1234.
                                var otp = (int)(numeric.Value * (decimal)Math.Pow(10, DecimalPlaces));
                                if (parameter.Value != otp)
                                {
                                    parameter.Value = otp;
                                    OnParamValuesChanged(new MMParamsChangedEventArgs(false, parameter));
                                }
                            }
                        }
                    }
                }
            }
        }


        // Offset between the combo box index and the value held by the controller.
        private int GetCBScaleAddition(string propName)
        {
            // Home_Direction index 0 maps to 10 and index 3 to 13; Home_ReferenceSignal index 0
            // maps to 1; every other combo maps its index straight to the value.
            switch (propName)
            {
                case "Home_Direction":
                    return 10;
                case "Home_ReferenceSignal":
                    return 1;
                default:
                    return 0;
            }
        }
        
        private Control GetControlFromParameter(IMotionManagerParameter param)
        {
            // Relies on the naming rule that parameter X is edited by the control named X_Ctrl;
            // returns null when no such control exists.
            var ctrlName = param.Name + "_Ctrl";
            return FindControlByName(this, ctrlName);
        }

        private Control FindControlByName(Control ctrl, string name)
        {
            // Searches depth-first, root included, and returns the first match.
            if (ctrl != null)
            {
                if (ctrl.Name == name)
                    return ctrl;

                foreach (var child in ctrl.Controls)
                {
                    var child_ctrl = FindControlByName(child as Control, name);
                    if (child_ctrl != null)
                        return child_ctrl;
                }
            }

            return null;
        }

        private IEnumerable<NumericUpDown> GetSpinners(Control root)
        {
            var spinners = new List<NumericUpDown>();

            if (root != null)
            {
                // A spinner is collected without searching its own child controls.
                var nud = root as NumericUpDown;

                if (nud != null)
                {
                    spinners.Add(nud);
                }
                else
                {
                    foreach (var child in root.Controls)
                    {
                        spinners.AddRange(GetSpinners(child as Control));
                    }
                }
            }

            return spinners;
        }

        /// <summary>
        /// Converts the raw maximum to the display scale by moving the decimal point, so no
        /// floating-point rounding enters. Nothing changes when the parameter has no maximum or the
        /// conversion fails.
        /// </summary>
        private void SetNumericUpDownMaxValue(IMotionManagerParameter parameter, NumericUpDown spinner)
        {
            if (parameter != null && parameter.HasMaxValue)
            {
                var val = GetDecimalValueFromRaw(parameter.MaxValue);
                if (val.HasValue)
                {
                    spinner.Maximum = (decimal)val;
                }
            }
        }

        private void SetNumericUpDownMaxValue(NumericUpDown spinner)
        {
            string propName;
            // The lookup goes through the control's name, so spinners with no matching parameter
            // keep their designer maximum.
            var param = GetParameterFromControl(spinner, out propName);

            if (param != null)
            {
                SetNumericUpDownMaxValue(param, spinner);
            }
        }

        /// <summary>
        /// Finds the spinner from the parameter's name and scales the maximum with a double power
        /// of ten; 16667 at 2 places gives about 166.67. Unlike the other overloads, it does not go
        /// through GetDecimalValueFromRaw.
        /// </summary>
        private void SetNumericUpDownMaxValue(IMotionManagerParameter parameter)
        {
            if (parameter != null && parameter.HasMaxValue)
            {
                var spinner = GetControlFromParameter(parameter) as NumericUpDown;
                if (spinner != null)
                {
                    spinner.Maximum = (decimal)(parameter.MaxValue * Math.Pow(10, -DecimalPlaces));
                }
            }
        }

        private decimal? GetDecimalValueFromRaw(int rawValue)
        {
            // 16667 at 2 places becomes '166.67' and then 166.67. 5 at 3 places is padded to '005'
            // and becomes 0.005. -5 at 2 places gives '.-5', which fails to parse and returns
            // null.
            var str = rawValue.ToString();
            int diff = str.Length - DecimalPlaces;
            if (diff < 0)
            {
                str = str.PadLeft(str.Length + Math.Abs(diff), '0');  // ensure string is at least as long as the decimal part
            }
            decimal maxValue;
            // Invariant culture keeps '.' as the separator whatever the user's locale.
            if (decimal.TryParse(str.Insert(str.Length - DecimalPlaces, "."), NumberStyles.Number, CultureInfo.InvariantCulture, out maxValue))
                return maxValue;
            else
                return null;
        }
        #endregion


        #region Event Handling

        private void MotionManagerControl_Load(object sender, EventArgs e)
        {
            // Stop mouse wheeling on spinners
            foreach (NumericUpDown nud in GetSpinners(this))
            {
                // Covers every spinner, the axis and decimal-places ones included; UpDownBase
                // skips its own wheel step when a handler marks the args handled.
                nud.MouseWheel += Spinner_MouseWheel;
            }
       }

        private void Spinner_MouseWheel(object sender, MouseEventArgs e)
        {
            var handledArgs = e as HandledMouseEventArgs;
            if (handledArgs != null)
            {
                ((HandledMouseEventArgs)e).Handled = true;
            }           
        }

        private void MotionManagerControl_TabSizeChanged(object sender, EventArgs e)
        {
            var tp = sender as TabPage;

            if (tp != null)
            {
                // Extra width beyond the 190-pixel base. A 230-pixel tab gives 40, so a 54-pixel
                // field grows to 94. A 300-pixel tab gives 164, but the field is capped at 110.
                var sourceWidth = tp.Width - TabPageBaseWidth;

                foreach (var item in tp.Controls)
                {
                    // Only direct children of the tab are resized, and only spinners and
                    // ComboBoxEx fields; labels and buttons keep their size.
                    if (item is ComboBoxEx || item is NumericUpDown)
                    {
                        var ctrl = item as Control;

                        if (ctrl != null)
                        {
                            if (sourceWidth > 0)
                            {
                                var newWidth = ctrl.MinimumSize.Width + sourceWidth;
                                if (newWidth > FieldMaxSize)
                                    newWidth = FieldMaxSize;

                                // MaximumSize is raised first because Width is clamped to it.
                                ctrl.MaximumSize = new Size(newWidth, ctrl.MaximumSize.Height);
                                ctrl.Width = newWidth;
                            }
                            else if (ctrl.MaximumSize.Width != NudSpinnerMinWidth)
                            {
                                // At or below the base width the field returns to 54 pixels; this
                                // is skipped when its maximum width is already 54.
                                ctrl.MaximumSize = new Size(NudSpinnerMinWidth, ctrl.MaximumSize.Height);
                                ctrl.Width = ctrl.MaximumSize.Width;
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Starts or stops the heartbeat when the control is enabled or disabled.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param> 
        private void MotionManagerControl_EnabledChanged(object sender, EventArgs e)
        {
            // Wired only when the autoEnable constructor flag was set.
            if (this.Enabled)
                OnControlEnabled();
            else
                OnControlDisabled();
        }

        /// <summary>
        /// Any UI changes from the tabs, axis number and decimal places
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Control_UIValueChanged(object sender, EventArgs e)
        {
            var control = sender as Control;

            if (control != null)
            {
                // The axis and decimal-places spinners update properties directly; every other
                // field is converted into its parameter.
                if (control.Name == "DecimalPlaces_Ctrl")
                {
                    var cd = control as NumericUpDown;

                    if (cd != null)
                    {
                        // Goes through the DecimalPlaces setter, which rescales every spinner's
                        // precision.
                        DecimalPlaces = (int)cd.Value;
                    }
                }
                else if (control.Name == "AxisNo_Ctrl")
                {
                    var cd = control as NumericUpDown;

                    if (cd != null)
                    {
                        AxisNumber = (int)cd.Value;
                    }
                }
                else
                {
                    // revertToUIControl defaults to false, so the field's value is written into
                    // its parameter.
                    ScaleUIControlValueToDP(control);
                }
            }
        }

        /// <summary>
        /// Updates the maximum of the matching spinner when a parameter value changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnParameterValueChangedFromMax(object sender, EventArgs e)
        {
            var propSetValue = sender as IMotionManagerParameter;
            if (propSetValue != null)
            {
                // The spinner is found by the parameter's name; combo-box parameters find no
                // spinner and are skipped.
                var ctrl = GetControlFromParameter(propSetValue);
                if (ctrl != null)
                {
                    var spinner = ctrl as NumericUpDown;
                    if (spinner != null)
                    {
                        SetNumericUpDownMaxValue(propSetValue, spinner);
                    }
                }
            }
        }

        private void buttonJogFwd_MouseDown(object sender, MouseEventArgs e)
        {
            // Jogging lasts while the button is held: MouseDown starts it, and MouseUp on the same
            // button sends IntStopCommand.
            SendCommand(MotionManagerCommand.JogForward);
        }

        private void buttonJogRev_MouseDown(object sender, MouseEventArgs e)
        {
            SendCommand(MotionManagerCommand.JogReverse);
        }

        private void buttonJog_MouseUp(object sender, MouseEventArgs e)
        {
            SendCommand(MotionManagerCommand.IntStopCommand);
        }

        private void buttonHomeMoveGo_Click(object sender, EventArgs e)
        {
            // Both Go buttons share this handler and pick the command from the selected tab. In
            // the designer's tab order, 1 is Home and 2 is Move; the Jog tab at 0 sends nothing.
            switch (motionMgrTabCtrl.SelectedIndex)
            {
                case 1:
                    // IntStopCommand is queued straight after the motion command.
                    SendCommand(MotionManagerCommand.Home);
                    SendCommand(MotionManagerCommand.IntStopCommand);
                    break;

                case 2:
                    SendCommand(MotionManagerCommand.Position);
                    SendCommand(MotionManagerCommand.IntStopCommand);
                    break;
            }
        }
        private void buttonHomeMoveStop_Click(object sender, EventArgs e)
        {
            StopMotion();
        }

        #endregion


        #region Event Raising

        private void OnMMCommandExecuting(MMCommandExecutingEventArgs e)
        {
            // Handlers run synchronously before the command is written, which is what lets them
            // cancel or replace it.
            MotionManagerCommandExecuting?.Invoke(this, e);
        }

        private void OnMMCommandExecuted(MMCommandExecutedArgs e)
        {
            MotionManagerCommandExecuted?.Invoke(this, e);
        }

        protected void OnParamValuesChanged(MMParamsChangedEventArgs e)
        {
            ParameterValuesChanged?.Invoke(this, e);
        }

        #endregion


        #region Overrides

        /// <summary>
        /// Handle shutdown and stopping the request queue
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // mQ is non-null only once the control has been enabled; without it there is no timer
            // or queue to shut down.
            if (mQ != null)
            {
                // Stop commands are queued before the queue is stopped below.
                if (StopMotionOnDisposal)
                    StopMotion();

                _heartbeatTimer?.Dispose();
                mQ.Stop();
            }

            base.OnHandleDestroyed(e);
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the designer container before base disposal handles the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion


        #region Component Designer generated code

        /// <summary>
        /// Designer container; InitializeComponent never assigns it, so Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel axisNoAndDPPanel;
        /// <summary>
        /// Every field below ends in _Ctrl like this one. Several methods compare against these
        /// exact names, and renaming a field cuts it off from its parameter.
        /// </summary>
        private System.Windows.Forms.NumericUpDown DecimalPlaces_Ctrl;
        private System.Windows.Forms.Label labelDP;
        private System.Windows.Forms.NumericUpDown AxisNo_Ctrl;
        private System.Windows.Forms.Label labelAxisNo;
        private System.Windows.Forms.Panel motionParamsPanel;
        private System.Windows.Forms.TabControl motionMgrTabCtrl;
        private System.Windows.Forms.TabPage jogTab;
        private System.Windows.Forms.TabPage homeTab;
        private System.Windows.Forms.TabPage moveTab;
        private ComboBoxEx Position_Direction_Ctrl;
        private System.Windows.Forms.Label labelMoveDir;
        private System.Windows.Forms.NumericUpDown Position_Jerk_Ctrl;
        private System.Windows.Forms.Label labelMoveJerk;
        private System.Windows.Forms.NumericUpDown Position_Decel_Ctrl;
        private System.Windows.Forms.Label labelMoveDecel;
        private System.Windows.Forms.NumericUpDown Position_Accel_Ctrl;
        private System.Windows.Forms.Label labelMoveAcc;
        private System.Windows.Forms.NumericUpDown Position_Velocity_Ctrl;
        private System.Windows.Forms.Label labelMoveSpeed;
        private System.Windows.Forms.NumericUpDown Position_Target_Ctrl;
        private System.Windows.Forms.Label labelMovePos;
        private System.Windows.Forms.NumericUpDown Jog_Jerk_Ctrl;
        private System.Windows.Forms.Label labelJogJerk;
        private System.Windows.Forms.NumericUpDown Jog_Decel_Ctrl;
        private System.Windows.Forms.Label labelJogDecel;
        private System.Windows.Forms.NumericUpDown Jog_Accel_Ctrl;
        private System.Windows.Forms.Label labelJogAcc;
        private System.Windows.Forms.Label labelJogSpeed;
        private ComboBoxEx Home_Direction_Ctrl;
        private System.Windows.Forms.Label labelHomeDir;
        private System.Windows.Forms.NumericUpDown Home_Velocity_Ctrl;
        private System.Windows.Forms.Label labelHomeSpeed;
        private System.Windows.Forms.NumericUpDown Home_Pos_Ctrl;
        private System.Windows.Forms.Label labelHomePosition;
        private ComboBoxEx Home_ReferenceMode_Ctrl;
        private System.Windows.Forms.Label labelHomeMode;
        private ComboBoxEx Home_ReferenceSignal_Ctrl;
        private System.Windows.Forms.Label labelHomeRef;
        private System.Windows.Forms.NumericUpDown Jog_Speed_Ctrl;
        private System.Windows.Forms.Button buttonJogRev;
        private System.Windows.Forms.Button buttonJogFwd;
        private System.Windows.Forms.Button buttonHomeStop;
        private System.Windows.Forms.Button buttonHomeGo;
        private System.Windows.Forms.Button buttonMoveStop;
        private System.Windows.Forms.Button buttonMoveGo;

        /// <summary>
        /// Designer layout with three tabs in Jog, Home, Move order, whose indices
        /// buttonHomeMoveGo_Click depends on. Every field's ValueChanged or SelectedIndexChanged
        /// goes to Control_UIValueChanged, and each tab's SizeChanged goes to
        /// MotionManagerControl_TabSizeChanged. The combo item lists fix the index ranges that
        /// GetCBScaleAddition's offsets map onto.
        /// </summary>
        private void InitializeComponent()
        {
            this.axisNoAndDPPanel = new System.Windows.Forms.Panel();
            this.DecimalPlaces_Ctrl = new System.Windows.Forms.NumericUpDown();
            this.labelDP = new System.Windows.Forms.Label();
            this.AxisNo_Ctrl = new System.Windows.Forms.NumericUpDown();
            this.labelAxisNo = new System.Windows.Forms.Label();
            this.motionParamsPanel = new System.Windows.Forms.Panel();
            this.motionMgrTabCtrl = new System.Windows.Forms.TabControl();
            this.jogTab = new System.Windows.Forms.TabPage();
            this.buttonJogRev = new System.Windows.Forms.Button();
            this.buttonJogFwd = new System.Windows.Forms.Button();
            this.Jog_Jerk_Ctrl = new System.Windows.Forms.NumericUpDown();
            this.labelJogJerk = new System.Windows.Forms.Label();
            this.Jog_Decel_Ctrl = new System.Windows.Forms.NumericUpDown();
            this.labelJogDecel = new System.Windows.Forms.Label();
            this.Jog_Accel_Ctrl = new System.Windows.Forms.NumericUpDown();
            this.labelJogAcc = new System.Windows.Forms.Label();
            this.Jog_Speed_Ctrl = new System.Windows.Forms.NumericUpDown();
            this.labelJogSpeed = new System.Windows.Forms.Label();
            this.homeTab = new System.Windows.Forms.TabPage();
            this.buttonHomeStop = new System.Windows.Forms.Button();
            this.buttonHomeGo = new System.Windows.Forms.Button();
            this.Home_ReferenceMode_Ctrl = new ComboBoxEx();
            this.labelHomeMode = new System.Windows.Forms.Label();
            this.labelHomeRef = new System.Windows.Forms.Label();
            this.labelHomeDir = new System.Windows.Forms.Label();
            this.Home_Velocity_Ctrl = new System.Windows.Forms.NumericUpDown();
            this.labelHomeSpeed = new System.Windows.Forms.Label();
            this.Home_Pos_Ctrl = new System.Windows.Forms.NumericUpDown();
            this.labelHomePosition = new System.Windows.Forms.Label();
            this.Home_ReferenceSignal_Ctrl = new ComboBoxEx();
            this.Home_Direction_Ctrl = new ComboBoxEx();
            this.moveTab = new System.Windows.Forms.TabPage();
            this.buttonMoveStop = new System.Windows.Forms.Button();
            this.buttonMoveGo = new System.Windows.Forms.Button();
            this.Position_Direction_Ctrl = new ComboBoxEx();
            this.labelMoveDir = new System.Windows.Forms.Label();
            this.Position_Jerk_Ctrl = new System.Windows.Forms.NumericUpDown();
            this.labelMoveJerk = new System.Windows.Forms.Label();
            this.Position_Decel_Ctrl = new System.Windows.Forms.NumericUpDown();
            this.labelMoveDecel = new System.Windows.Forms.Label();
            this.Position_Accel_Ctrl = new System.Windows.Forms.NumericUpDown();
            this.labelMoveAcc = new System.Windows.Forms.Label();
            this.Position_Velocity_Ctrl = new System.Windows.Forms.NumericUpDown();
            this.labelMoveSpeed = new System.Windows.Forms.Label();
            this.Position_Target_Ctrl = new System.Windows.Forms.NumericUpDown();
            this.labelMovePos = new System.Windows.Forms.Label();
            this.axisNoAndDPPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DecimalPlaces_Ctrl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AxisNo_Ctrl)).BeginInit();
            this.motionParamsPanel.SuspendLayout();
            this.motionMgrTabCtrl.SuspendLayout();
            this.jogTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Jog_Jerk_Ctrl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Jog_Decel_Ctrl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Jog_Accel_Ctrl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Jog_Speed_Ctrl)).BeginInit();
            this.homeTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Home_Velocity_Ctrl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Home_Pos_Ctrl)).BeginInit();
            this.moveTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Position_Jerk_Ctrl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Position_Decel_Ctrl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Position_Accel_Ctrl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Position_Velocity_Ctrl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Position_Target_Ctrl)).BeginInit();
            this.SuspendLayout();
            // 
            // axisNoAndDPPanel
            // 
            this.axisNoAndDPPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.axisNoAndDPPanel.Controls.Add(this.DecimalPlaces_Ctrl);
            this.axisNoAndDPPanel.Controls.Add(this.labelDP);
            this.axisNoAndDPPanel.Controls.Add(this.AxisNo_Ctrl);
            this.axisNoAndDPPanel.Controls.Add(this.labelAxisNo);
            this.axisNoAndDPPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.axisNoAndDPPanel.Location = new System.Drawing.Point(0, 0);
            this.axisNoAndDPPanel.Name = "axisNoAndDPPanel";
            this.axisNoAndDPPanel.Size = new System.Drawing.Size(200, 53);
            this.axisNoAndDPPanel.TabIndex = 0;
            // 
            // DecimalPlaces_Ctrl
            // 
            this.DecimalPlaces_Ctrl.Location = new System.Drawing.Point(89, 27);
            this.DecimalPlaces_Ctrl.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            this.DecimalPlaces_Ctrl.Name = "DecimalPlaces_Ctrl";
            this.DecimalPlaces_Ctrl.Size = new System.Drawing.Size(54, 20);
            this.DecimalPlaces_Ctrl.TabIndex = 3;
            this.DecimalPlaces_Ctrl.Tag = "";
            this.DecimalPlaces_Ctrl.ValueChanged += new System.EventHandler(this.Control_UIValueChanged);
            // 
            // labelDP
            // 
            this.labelDP.AutoSize = true;
            this.labelDP.Location = new System.Drawing.Point(3, 29);
            this.labelDP.Name = "labelDP";
            this.labelDP.Size = new System.Drawing.Size(80, 13);
            this.labelDP.TabIndex = 2;
            this.labelDP.Text = "Decimal Places";
            // 
            // AxisNo_Ctrl
            // 
            this.AxisNo_Ctrl.Location = new System.Drawing.Point(89, 3);
            this.AxisNo_Ctrl.Maximum = new decimal(new int[] { 8, 0, 0, 0 });
            this.AxisNo_Ctrl.Name = "AxisNo_Ctrl";
            this.AxisNo_Ctrl.Size = new System.Drawing.Size(54, 20);
            this.AxisNo_Ctrl.TabIndex = 1;
            this.AxisNo_Ctrl.Tag = "";
            this.AxisNo_Ctrl.ValueChanged += new System.EventHandler(this.Control_UIValueChanged);
            // 
            // labelAxisNo
            // 
            this.labelAxisNo.AutoSize = true;
            this.labelAxisNo.Location = new System.Drawing.Point(3, 5);
            this.labelAxisNo.Name = "labelAxisNo";
            this.labelAxisNo.Size = new System.Drawing.Size(66, 13);
            this.labelAxisNo.TabIndex = 0;
            this.labelAxisNo.Text = "Axis Number";
            // 
            // motionParamsPanel
            // 
            this.motionParamsPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.motionParamsPanel.Controls.Add(this.motionMgrTabCtrl);
            this.motionParamsPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.motionParamsPanel.Location = new System.Drawing.Point(0, 53);
            this.motionParamsPanel.Name = "motionParamsPanel";
            this.motionParamsPanel.Size = new System.Drawing.Size(200, 184);
            this.motionParamsPanel.TabIndex = 1;
            // 
            // motionMgrTabCtrl
            // 
            this.motionMgrTabCtrl.Controls.Add(this.jogTab);
            this.motionMgrTabCtrl.Controls.Add(this.homeTab);
            this.motionMgrTabCtrl.Controls.Add(this.moveTab);
            this.motionMgrTabCtrl.Dock = System.Windows.Forms.DockStyle.Top;
            this.motionMgrTabCtrl.Location = new System.Drawing.Point(0, 0);
            this.motionMgrTabCtrl.Multiline = true;
            this.motionMgrTabCtrl.Name = "motionMgrTabCtrl";
            this.motionMgrTabCtrl.SelectedIndex = 0;
            this.motionMgrTabCtrl.Size = new System.Drawing.Size(198, 181);
            this.motionMgrTabCtrl.TabIndex = 2;
            // 
            // jogTab
            // 
            this.jogTab.Controls.Add(this.buttonJogRev);
            this.jogTab.Controls.Add(this.buttonJogFwd);
            this.jogTab.Controls.Add(this.Jog_Jerk_Ctrl);
            this.jogTab.Controls.Add(this.labelJogJerk);
            this.jogTab.Controls.Add(this.Jog_Decel_Ctrl);
            this.jogTab.Controls.Add(this.labelJogDecel);
            this.jogTab.Controls.Add(this.Jog_Accel_Ctrl);
            this.jogTab.Controls.Add(this.labelJogAcc);
            this.jogTab.Controls.Add(this.Jog_Speed_Ctrl);
            this.jogTab.Controls.Add(this.labelJogSpeed);
            this.jogTab.Location = new System.Drawing.Point(4, 22);
            this.jogTab.Name = "jogTab";
            this.jogTab.Padding = new System.Windows.Forms.Padding(3);
            this.jogTab.Size = new System.Drawing.Size(190, 155);
            this.jogTab.TabIndex = 0;
            this.jogTab.Text = "Jog";
            this.jogTab.UseVisualStyleBackColor = true;
            this.jogTab.SizeChanged += new System.EventHandler(this.MotionManagerControl_TabSizeChanged);
            // 
            // buttonJogRev
            // 
            this.buttonJogRev.Location = new System.Drawing.Point(6, 49);
            this.buttonJogRev.Name = "buttonJogRev";
            this.buttonJogRev.Size = new System.Drawing.Size(48, 37);
            this.buttonJogRev.TabIndex = 19;
            this.buttonJogRev.Text = "REV";
            this.buttonJogRev.UseVisualStyleBackColor = true;
            this.buttonJogRev.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonJogRev_MouseDown);
            this.buttonJogRev.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonJog_MouseUp);
            // 
            // buttonJogFwd
            // 
            this.buttonJogFwd.Location = new System.Drawing.Point(6, 7);
            this.buttonJogFwd.Name = "buttonJogFwd";
            this.buttonJogFwd.Size = new System.Drawing.Size(48, 37);
            this.buttonJogFwd.TabIndex = 18;
            this.buttonJogFwd.Text = "FWD";
            this.buttonJogFwd.UseVisualStyleBackColor = true;
            this.buttonJogFwd.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonJogFwd_MouseDown);
            this.buttonJogFwd.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonJog_MouseUp);
            // 
            // Jog_Jerk_Ctrl
            // 
            this.Jog_Jerk_Ctrl.AutoSize = true;
            this.Jog_Jerk_Ctrl.Location = new System.Drawing.Point(133, 76);
            this.Jog_Jerk_Ctrl.Maximum = new decimal(new int[] { -1, -1, -1, 0 });
            this.Jog_Jerk_Ctrl.MaximumSize = new System.Drawing.Size(54, 0);
            this.Jog_Jerk_Ctrl.MinimumSize = new System.Drawing.Size(54, 0);
            this.Jog_Jerk_Ctrl.Name = "Jog_Jerk_Ctrl";
            this.Jog_Jerk_Ctrl.Size = new System.Drawing.Size(54, 20);
            this.Jog_Jerk_Ctrl.TabIndex = 17;
            this.Jog_Jerk_Ctrl.ValueChanged += new System.EventHandler(this.Control_UIValueChanged);
            // 
            // labelJogJerk
            // 
            this.labelJogJerk.AutoSize = true;
            this.labelJogJerk.Location = new System.Drawing.Point(60, 78);
            this.labelJogJerk.Name = "labelJogJerk";
            this.labelJogJerk.Size = new System.Drawing.Size(27, 13);
            this.labelJogJerk.TabIndex = 16;
            this.labelJogJerk.Text = "Jerk";
            // 
            // Jog_Decel_Ctrl
            // 
            this.Jog_Decel_Ctrl.AutoSize = true;
            this.Jog_Decel_Ctrl.Location = new System.Drawing.Point(133, 52);
            this.Jog_Decel_Ctrl.Maximum = new decimal(new int[] { -1, -1, -1, 0 });
            this.Jog_Decel_Ctrl.MaximumSize = new System.Drawing.Size(54, 0);
            this.Jog_Decel_Ctrl.MinimumSize = new System.Drawing.Size(54, 0);
            this.Jog_Decel_Ctrl.Name = "Jog_Decel_Ctrl";
            this.Jog_Decel_Ctrl.Size = new System.Drawing.Size(54, 20);
            this.Jog_Decel_Ctrl.TabIndex = 15;
            this.Jog_Decel_Ctrl.ValueChanged += new System.EventHandler(this.Control_UIValueChanged);
            // 
            // labelJogDecel
            // 
            this.labelJogDecel.AutoSize = true;
            this.labelJogDecel.Location = new System.Drawing.Point(60, 54);
            this.labelJogDecel.Name = "labelJogDecel";
            this.labelJogDecel.Size = new System.Drawing.Size(67, 13);
            this.labelJogDecel.TabIndex = 14;
            this.labelJogDecel.Text = "Deceleration";
            // 
            // Jog_Accel_Ctrl
            // 
            this.Jog_Accel_Ctrl.AutoSize = true;
            this.Jog_Accel_Ctrl.Location = new System.Drawing.Point(133, 29);
            this.Jog_Accel_Ctrl.Maximum = new decimal(new int[] { -1, -1, -1, 0 });
            this.Jog_Accel_Ctrl.MaximumSize = new System.Drawing.Size(54, 0);
            this.Jog_Accel_Ctrl.MinimumSize = new System.Drawing.Size(54, 0);
            this.Jog_Accel_Ctrl.Name = "Jog_Accel_Ctrl";
            this.Jog_Accel_Ctrl.Size = new System.Drawing.Size(54, 20);
            this.Jog_Accel_Ctrl.TabIndex = 13;
            this.Jog_Accel_Ctrl.Tag = "";
            this.Jog_Accel_Ctrl.ValueChanged += new System.EventHandler(this.Control_UIValueChanged);
            // 
            // labelJogAcc
            // 
            this.labelJogAcc.AutoSize = true;
            this.labelJogAcc.Location = new System.Drawing.Point(60, 31);
            this.labelJogAcc.Name = "labelJogAcc";
            this.labelJogAcc.Size = new System.Drawing.Size(66, 13);
            this.labelJogAcc.TabIndex = 12;
            this.labelJogAcc.Text = "Acceleration";
            // 
            // Jog_Speed_Ctrl
            // 
            this.Jog_Speed_Ctrl.AutoSize = true;
            this.Jog_Speed_Ctrl.Location = new System.Drawing.Point(133, 7);
            this.Jog_Speed_Ctrl.Maximum = new decimal(new int[] { -1, -1, -1, 0 });
            this.Jog_Speed_Ctrl.MaximumSize = new System.Drawing.Size(54, 0);
            this.Jog_Speed_Ctrl.MinimumSize = new System.Drawing.Size(54, 0);
            this.Jog_Speed_Ctrl.Name = "Jog_Speed_Ctrl";
            this.Jog_Speed_Ctrl.Size = new System.Drawing.Size(54, 20);
            this.Jog_Speed_Ctrl.TabIndex = 11;
            this.Jog_Speed_Ctrl.Tag = "";
            this.Jog_Speed_Ctrl.ValueChanged += new System.EventHandler(this.Control_UIValueChanged);
            // 
            // labelJogSpeed
            // 
            this.labelJogSpeed.AutoSize = true;
            this.labelJogSpeed.Location = new System.Drawing.Point(60, 9);
            this.labelJogSpeed.Name = "labelJogSpeed";
            this.labelJogSpeed.Size = new System.Drawing.Size(44, 13);
            this.labelJogSpeed.TabIndex = 10;
            this.labelJogSpeed.Text = "Velocity";
            // 
            // homeTab
            // 
            this.homeTab.Controls.Add(this.buttonHomeStop);
            this.homeTab.Controls.Add(this.buttonHomeGo);
            this.homeTab.Controls.Add(this.Home_ReferenceMode_Ctrl);
            this.homeTab.Controls.Add(this.labelHomeMode);
            this.homeTab.Controls.Add(this.labelHomeRef);
            this.homeTab.Controls.Add(this.labelHomeDir);
            this.homeTab.Controls.Add(this.Home_Velocity_Ctrl);
            this.homeTab.Controls.Add(this.labelHomeSpeed);
            this.homeTab.Controls.Add(this.Home_Pos_Ctrl);
            this.homeTab.Controls.Add(this.labelHomePosition);
            this.homeTab.Controls.Add(this.Home_ReferenceSignal_Ctrl);
            this.homeTab.Controls.Add(this.Home_Direction_Ctrl);
            this.homeTab.Location = new System.Drawing.Point(4, 22);
            this.homeTab.Name = "homeTab";
            this.homeTab.Padding = new System.Windows.Forms.Padding(3);
            this.homeTab.Size = new System.Drawing.Size(190, 155);
            this.homeTab.TabIndex = 1;
            this.homeTab.Text = "Home";
            this.homeTab.UseVisualStyleBackColor = true;
            this.homeTab.SizeChanged += new System.EventHandler(this.MotionManagerControl_TabSizeChanged);
            // 
            // buttonHomeStop
            // 
            this.buttonHomeStop.Location = new System.Drawing.Point(6, 49);
            this.buttonHomeStop.Name = "buttonHomeStop";
            this.buttonHomeStop.Size = new System.Drawing.Size(48, 37);
            this.buttonHomeStop.TabIndex = 25;
            this.buttonHomeStop.Text = "Stop";
            this.buttonHomeStop.UseVisualStyleBackColor = true;
            this.buttonHomeStop.Click += new System.EventHandler(this.buttonHomeMoveStop_Click);
            // 
            // buttonHomeGo
            // 
            this.buttonHomeGo.Location = new System.Drawing.Point(6, 7);
            this.buttonHomeGo.Name = "buttonHomeGo";
            this.buttonHomeGo.Size = new System.Drawing.Size(48, 37);
            this.buttonHomeGo.TabIndex = 24;
            this.buttonHomeGo.Text = "Go";
            this.buttonHomeGo.UseVisualStyleBackColor = true;
            this.buttonHomeGo.Click += new System.EventHandler(this.buttonHomeMoveGo_Click);
            // 
            // Home_ReferenceMode_Ctrl
            // 
            this.Home_ReferenceMode_Ctrl.DropDownAlignment = ComboBoxEx.DropDownAlignments.Right;
            this.Home_ReferenceMode_Ctrl.DropDownWidth = 95;
            this.Home_ReferenceMode_Ctrl.FormattingEnabled = true;
            this.Home_ReferenceMode_Ctrl.Items.AddRange(new object[] {
            "Rising Edge",
            "Falling Edge"});
            this.Home_ReferenceMode_Ctrl.Location = new System.Drawing.Point(133, 105);
            this.Home_ReferenceMode_Ctrl.MaximumSize = new System.Drawing.Size(54, 0);
            this.Home_ReferenceMode_Ctrl.MinDropDownWidth = 95;
            this.Home_ReferenceMode_Ctrl.MinimumSize = new System.Drawing.Size(54, 0);
            this.Home_ReferenceMode_Ctrl.Name = "Home_ReferenceMode_Ctrl";
            this.Home_ReferenceMode_Ctrl.Size = new System.Drawing.Size(54, 21);
            this.Home_ReferenceMode_Ctrl.TabIndex = 23;
            this.Home_ReferenceMode_Ctrl.SelectedIndexChanged += new System.EventHandler(this.Control_UIValueChanged);
            // 
            // labelHomeMode
            // 
            this.labelHomeMode.AutoSize = true;
            this.labelHomeMode.Location = new System.Drawing.Point(60, 108);
            this.labelHomeMode.Name = "labelHomeMode";
            this.labelHomeMode.Size = new System.Drawing.Size(34, 13);
            this.labelHomeMode.TabIndex = 22;
            this.labelHomeMode.Text = "Mode";
            // 
            // labelHomeRef
            // 
            this.labelHomeRef.AutoSize = true;
            this.labelHomeRef.Location = new System.Drawing.Point(60, 83);
            this.labelHomeRef.Name = "labelHomeRef";
            this.labelHomeRef.Size = new System.Drawing.Size(57, 13);
            this.labelHomeRef.TabIndex = 20;
            this.labelHomeRef.Text = "Reference";
            // 
            // labelHomeDir
            // 
            this.labelHomeDir.AutoSize = true;
            this.labelHomeDir.Location = new System.Drawing.Point(60, 58);
            this.labelHomeDir.Name = "labelHomeDir";
            this.labelHomeDir.Size = new System.Drawing.Size(49, 13);
            this.labelHomeDir.TabIndex = 18;
            this.labelHomeDir.Text = "Direction";
            // 
            // Home_Velocity_Ctrl
            // 
            this.Home_Velocity_Ctrl.AutoSize = true;
            this.Home_Velocity_Ctrl.Location = new System.Drawing.Point(133, 31);
            this.Home_Velocity_Ctrl.Maximum = new decimal(new int[] { -1, -1, -1, 0 });
            this.Home_Velocity_Ctrl.MaximumSize = new System.Drawing.Size(54, 0);
            this.Home_Velocity_Ctrl.MinimumSize = new System.Drawing.Size(54, 0);
            this.Home_Velocity_Ctrl.Name = "Home_Velocity_Ctrl";
            this.Home_Velocity_Ctrl.Size = new System.Drawing.Size(54, 20);
            this.Home_Velocity_Ctrl.TabIndex = 17;
            this.Home_Velocity_Ctrl.ValueChanged += new System.EventHandler(this.Control_UIValueChanged);
            // 
            // labelHomeSpeed
            // 
            this.labelHomeSpeed.AutoSize = true;
            this.labelHomeSpeed.Location = new System.Drawing.Point(60, 33);
            this.labelHomeSpeed.Name = "labelHomeSpeed";
            this.labelHomeSpeed.Size = new System.Drawing.Size(44, 13);
            this.labelHomeSpeed.TabIndex = 16;
            this.labelHomeSpeed.Text = "Velocity";
            // 
            // Home_Pos_Ctrl
            // 
            this.Home_Pos_Ctrl.AutoSize = true;
            this.Home_Pos_Ctrl.Location = new System.Drawing.Point(133, 7);
            this.Home_Pos_Ctrl.Maximum = new decimal(new int[] { -1, -1, -1, 0 });
            this.Home_Pos_Ctrl.MaximumSize = new System.Drawing.Size(54, 0);
            this.Home_Pos_Ctrl.MinimumSize = new System.Drawing.Size(54, 0);
            this.Home_Pos_Ctrl.Name = "Home_Pos_Ctrl";
            this.Home_Pos_Ctrl.Size = new System.Drawing.Size(54, 20);
            this.Home_Pos_Ctrl.TabIndex = 15;
            this.Home_Pos_Ctrl.ValueChanged += new System.EventHandler(this.Control_UIValueChanged);
            // 
            // labelHomePosition
            // 
            this.labelHomePosition.AutoSize = true;
            this.labelHomePosition.Location = new System.Drawing.Point(60, 9);
            this.labelHomePosition.Name = "labelHomePosition";
            this.labelHomePosition.Size = new System.Drawing.Size(44, 13);
            this.labelHomePosition.TabIndex = 14;
            this.labelHomePosition.Text = "Position";
            // 
            // Home_ReferenceSignal_Ctrl
            // 
            this.Home_ReferenceSignal_Ctrl.DropDownAlignment = ComboBoxEx.DropDownAlignments.Right;
            this.Home_ReferenceSignal_Ctrl.DropDownWidth = 95;
            this.Home_ReferenceSignal_Ctrl.FormattingEnabled = true;
            this.Home_ReferenceSignal_Ctrl.Items.AddRange(new object[] {
            "Digital Input 4",
            "Digital Input 5",
            "Marker",
            "Zero",
            "Freeze Input 24V"});
            this.Home_ReferenceSignal_Ctrl.Location = new System.Drawing.Point(133, 80);
            this.Home_ReferenceSignal_Ctrl.MaximumSize = new System.Drawing.Size(54, 0);
            this.Home_ReferenceSignal_Ctrl.MinDropDownWidth = 95;
            this.Home_ReferenceSignal_Ctrl.MinimumSize = new System.Drawing.Size(54, 0);
            this.Home_ReferenceSignal_Ctrl.Name = "Home_ReferenceSignal_Ctrl";
            this.Home_ReferenceSignal_Ctrl.Size = new System.Drawing.Size(54, 21);
            this.Home_ReferenceSignal_Ctrl.TabIndex = 21;
            this.Home_ReferenceSignal_Ctrl.SelectedIndexChanged += new System.EventHandler(this.Control_UIValueChanged);
            // 
            // Home_Direction_Ctrl
            // 
            this.Home_Direction_Ctrl.DropDownAlignment = ComboBoxEx.DropDownAlignments.Right;
            this.Home_Direction_Ctrl.DropDownWidth = 95;
            this.Home_Direction_Ctrl.FormattingEnabled = true;
            this.Home_Direction_Ctrl.Items.AddRange(new object[] {
            "Positive Direction",
            "Negative Direction",
            "Switch Positive",
            "Switch Negative"});
            this.Home_Direction_Ctrl.Location = new System.Drawing.Point(133, 55);
            this.Home_Direction_Ctrl.MaximumSize = new System.Drawing.Size(54, 0);
            this.Home_Direction_Ctrl.MinDropDownWidth = 95;
            this.Home_Direction_Ctrl.MinimumSize = new System.Drawing.Size(54, 0);
            this.Home_Direction_Ctrl.Name = "Home_Direction_Ctrl";
            this.Home_Direction_Ctrl.Size = new System.Drawing.Size(54, 21);
            this.Home_Direction_Ctrl.TabIndex = 19;
            this.Home_Direction_Ctrl.SelectedIndexChanged += new System.EventHandler(this.Control_UIValueChanged);
            // 
            // moveTab
            // 
            this.moveTab.Controls.Add(this.buttonMoveStop);
            this.moveTab.Controls.Add(this.buttonMoveGo);
            this.moveTab.Controls.Add(this.Position_Direction_Ctrl);
            this.moveTab.Controls.Add(this.labelMoveDir);
            this.moveTab.Controls.Add(this.Position_Jerk_Ctrl);
            this.moveTab.Controls.Add(this.labelMoveJerk);
            this.moveTab.Controls.Add(this.Position_Decel_Ctrl);
            this.moveTab.Controls.Add(this.labelMoveDecel);
            this.moveTab.Controls.Add(this.Position_Accel_Ctrl);
            this.moveTab.Controls.Add(this.labelMoveAcc);
            this.moveTab.Controls.Add(this.Position_Velocity_Ctrl);
            this.moveTab.Controls.Add(this.labelMoveSpeed);
            this.moveTab.Controls.Add(this.Position_Target_Ctrl);
            this.moveTab.Controls.Add(this.labelMovePos);
            this.moveTab.Location = new System.Drawing.Point(4, 22);
            this.moveTab.Name = "moveTab";
            this.moveTab.Size = new System.Drawing.Size(190, 155);
            this.moveTab.TabIndex = 2;
            this.moveTab.Text = "Move";
            this.moveTab.UseVisualStyleBackColor = true;
            this.moveTab.SizeChanged += new System.EventHandler(this.MotionManagerControl_TabSizeChanged);
            // 
            // buttonMoveStop
            // 
            this.buttonMoveStop.Location = new System.Drawing.Point(6, 49);
            this.buttonMoveStop.Name = "buttonMoveStop";
            this.buttonMoveStop.Size = new System.Drawing.Size(48, 37);
            this.buttonMoveStop.TabIndex = 21;
            this.buttonMoveStop.Text = "Stop";
            this.buttonMoveStop.UseVisualStyleBackColor = true;
            this.buttonMoveStop.Click += new System.EventHandler(this.buttonHomeMoveStop_Click);
            // 
            // buttonMoveGo
            // 
            this.buttonMoveGo.Location = new System.Drawing.Point(6, 7);
            this.buttonMoveGo.Name = "buttonMoveGo";
            this.buttonMoveGo.Size = new System.Drawing.Size(48, 37);
            this.buttonMoveGo.TabIndex = 20;
            this.buttonMoveGo.Text = "Go";
            this.buttonMoveGo.UseVisualStyleBackColor = true;
            this.buttonMoveGo.Click += new System.EventHandler(this.buttonHomeMoveGo_Click);
            // 
            // Position_Direction_Ctrl
            // 
            this.Position_Direction_Ctrl.DropDownAlignment = ComboBoxEx.DropDownAlignments.Right;
            this.Position_Direction_Ctrl.DropDownWidth = 95;
            this.Position_Direction_Ctrl.FormattingEnabled = true;
            this.Position_Direction_Ctrl.Items.AddRange(new object[] {
            "Positive Direction",
            "Shortest Way",
            "Negative Direction",
            "Current Direction"});
            this.Position_Direction_Ctrl.Location = new System.Drawing.Point(133, 126);
            this.Position_Direction_Ctrl.MaximumSize = new System.Drawing.Size(54, 0);
            this.Position_Direction_Ctrl.MinDropDownWidth = 95;
            this.Position_Direction_Ctrl.MinimumSize = new System.Drawing.Size(54, 0);
            this.Position_Direction_Ctrl.Name = "Position_Direction_Ctrl";
            this.Position_Direction_Ctrl.Size = new System.Drawing.Size(54, 21);
            this.Position_Direction_Ctrl.TabIndex = 13;
            this.Position_Direction_Ctrl.SelectedIndexChanged += new System.EventHandler(this.Control_UIValueChanged);
            // 
            // labelMoveDir
            // 
            this.labelMoveDir.AutoSize = true;
            this.labelMoveDir.Location = new System.Drawing.Point(60, 129);
            this.labelMoveDir.Name = "labelMoveDir";
            this.labelMoveDir.Size = new System.Drawing.Size(49, 13);
            this.labelMoveDir.TabIndex = 12;
            this.labelMoveDir.Text = "Direction";
            // 
            // Position_Jerk_Ctrl
            // 
            this.Position_Jerk_Ctrl.AutoSize = true;
            this.Position_Jerk_Ctrl.Location = new System.Drawing.Point(133, 103);
            this.Position_Jerk_Ctrl.Maximum = new decimal(new int[] { -1, -1, -1, 0 });
            this.Position_Jerk_Ctrl.MaximumSize = new System.Drawing.Size(54, 0);
            this.Position_Jerk_Ctrl.MinimumSize = new System.Drawing.Size(54, 0);
            this.Position_Jerk_Ctrl.Name = "Position_Jerk_Ctrl";
            this.Position_Jerk_Ctrl.Size = new System.Drawing.Size(54, 20);
            this.Position_Jerk_Ctrl.TabIndex = 11;
            this.Position_Jerk_Ctrl.ValueChanged += new System.EventHandler(this.Control_UIValueChanged);
            // 
            // labelMoveJerk
            // 
            this.labelMoveJerk.AutoSize = true;
            this.labelMoveJerk.Location = new System.Drawing.Point(60, 105);
            this.labelMoveJerk.Name = "labelMoveJerk";
            this.labelMoveJerk.Size = new System.Drawing.Size(27, 13);
            this.labelMoveJerk.TabIndex = 10;
            this.labelMoveJerk.Text = "Jerk";
            // 
            // Position_Decel_Ctrl
            // 
            this.Position_Decel_Ctrl.AutoSize = true;
            this.Position_Decel_Ctrl.Location = new System.Drawing.Point(133, 79);
            this.Position_Decel_Ctrl.Maximum = new decimal(new int[] { -1, -1, -1, 0 });
            this.Position_Decel_Ctrl.MaximumSize = new System.Drawing.Size(54, 0);
            this.Position_Decel_Ctrl.MinimumSize = new System.Drawing.Size(54, 0);
            this.Position_Decel_Ctrl.Name = "Position_Decel_Ctrl";
            this.Position_Decel_Ctrl.Size = new System.Drawing.Size(54, 20);
            this.Position_Decel_Ctrl.TabIndex = 9;
            this.Position_Decel_Ctrl.ValueChanged += new System.EventHandler(this.Control_UIValueChanged);
            // 
            // labelMoveDecel
            // 
            this.labelMoveDecel.AutoSize = true;
            this.labelMoveDecel.Location = new System.Drawing.Point(60, 81);
            this.labelMoveDecel.Name = "labelMoveDecel";
            this.labelMoveDecel.Size = new System.Drawing.Size(67, 13);
            this.labelMoveDecel.TabIndex = 8;
            this.labelMoveDecel.Text = "Deceleration";
            // 
            // Position_Accel_Ctrl
            // 
            this.Position_Accel_Ctrl.AutoSize = true;
            this.Position_Accel_Ctrl.Location = new System.Drawing.Point(133, 55);
            this.Position_Accel_Ctrl.Maximum = new decimal(new int[] { -1, -1, -1, 0 });
            this.Position_Accel_Ctrl.MaximumSize = new System.Drawing.Size(54, 0);
            this.Position_Accel_Ctrl.MinimumSize = new System.Drawing.Size(54, 0);
            this.Position_Accel_Ctrl.Name = "Position_Accel_Ctrl";
            this.Position_Accel_Ctrl.Size = new System.Drawing.Size(54, 20);
            this.Position_Accel_Ctrl.TabIndex = 7;
            this.Position_Accel_Ctrl.ValueChanged += new System.EventHandler(this.Control_UIValueChanged);
            // 
            // labelMoveAcc
            // 
            this.labelMoveAcc.AutoSize = true;
            this.labelMoveAcc.Location = new System.Drawing.Point(60, 57);
            this.labelMoveAcc.Name = "labelMoveAcc";
            this.labelMoveAcc.Size = new System.Drawing.Size(66, 13);
            this.labelMoveAcc.TabIndex = 6;
            this.labelMoveAcc.Text = "Acceleration";
            // 
            // Position_Velocity_Ctrl
            // 
            this.Position_Velocity_Ctrl.AutoSize = true;
            this.Position_Velocity_Ctrl.Location = new System.Drawing.Point(133, 31);
            this.Position_Velocity_Ctrl.Maximum = new decimal(new int[] { -1, -1, -1, 0 });
            this.Position_Velocity_Ctrl.MaximumSize = new System.Drawing.Size(54, 0);
            this.Position_Velocity_Ctrl.MinimumSize = new System.Drawing.Size(54, 0);
            this.Position_Velocity_Ctrl.Name = "Position_Velocity_Ctrl";
            this.Position_Velocity_Ctrl.Size = new System.Drawing.Size(54, 20);
            this.Position_Velocity_Ctrl.TabIndex = 5;
            this.Position_Velocity_Ctrl.ValueChanged += new System.EventHandler(this.Control_UIValueChanged);
            // 
            // labelMoveSpeed
            // 
            this.labelMoveSpeed.AutoSize = true;
            this.labelMoveSpeed.Location = new System.Drawing.Point(60, 33);
            this.labelMoveSpeed.Name = "labelMoveSpeed";
            this.labelMoveSpeed.Size = new System.Drawing.Size(44, 13);
            this.labelMoveSpeed.TabIndex = 4;
            this.labelMoveSpeed.Text = "Velocity";
            // 
            // Position_Target_Ctrl
            // 
            this.Position_Target_Ctrl.AutoSize = true;
            this.Position_Target_Ctrl.Location = new System.Drawing.Point(133, 7);
            this.Position_Target_Ctrl.Maximum = new decimal(new int[] { -1, -1, -1, 0 });
            this.Position_Target_Ctrl.MaximumSize = new System.Drawing.Size(54, 0);
            this.Position_Target_Ctrl.Minimum = new decimal(new int[] { -1, -1, -1, -2147483648 });
            this.Position_Target_Ctrl.MinimumSize = new System.Drawing.Size(54, 0);
            this.Position_Target_Ctrl.Name = "Position_Target_Ctrl";
            this.Position_Target_Ctrl.Size = new System.Drawing.Size(54, 20);
            this.Position_Target_Ctrl.TabIndex = 3;
            this.Position_Target_Ctrl.ValueChanged += new System.EventHandler(this.Control_UIValueChanged);
            // 
            // labelMovePos
            // 
            this.labelMovePos.AutoSize = true;
            this.labelMovePos.Location = new System.Drawing.Point(60, 9);
            this.labelMovePos.Name = "labelMovePos";
            this.labelMovePos.Size = new System.Drawing.Size(44, 13);
            this.labelMovePos.TabIndex = 2;
            this.labelMovePos.Text = "Position";
            // 
            // MotionManagerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.motionParamsPanel);
            this.Controls.Add(this.axisNoAndDPPanel);
            this.DoubleBuffered = true;
            this.MinimumSize = new System.Drawing.Size(200, 238);
            this.Name = "MotionManagerControl";
            this.Size = new System.Drawing.Size(200, 238);
            this.Load += new System.EventHandler(this.MotionManagerControl_Load);
            this.axisNoAndDPPanel.ResumeLayout(false);
            this.axisNoAndDPPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DecimalPlaces_Ctrl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AxisNo_Ctrl)).EndInit();
            this.motionParamsPanel.ResumeLayout(false);
            this.motionMgrTabCtrl.ResumeLayout(false);
            this.jogTab.ResumeLayout(false);
            this.jogTab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Jog_Jerk_Ctrl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Jog_Decel_Ctrl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Jog_Accel_Ctrl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Jog_Speed_Ctrl)).EndInit();
            this.homeTab.ResumeLayout(false);
            this.homeTab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Home_Velocity_Ctrl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Home_Pos_Ctrl)).EndInit();
            this.moveTab.ResumeLayout(false);
            this.moveTab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Position_Jerk_Ctrl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Position_Decel_Ctrl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Position_Accel_Ctrl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Position_Velocity_Ctrl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Position_Target_Ctrl)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
