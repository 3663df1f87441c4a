/*
 * Turns a motion-axis device's host parameter set into the text of an axis initialisation call and
 * its IO config entries, and collects build errors and warnings on the way. FromDeviceObject picks
 * a concrete subclass from the device type number and fills in the name, ids and parameter set
 * from the device's child connector; the subclass supplies AxisType and any extra argument text.
 * GenerateImplementationBlock walks the parameters once. It drops some, captures some for later
 * scaling, rewrites others, and writes the rest as "name := value" arguments. It then appends
 * scaled turns and user units plus arguments that depend on library versions. The messages it
 * builds replace those in a shared field, which GetBuildMessages reads after running generation
 * again; several checks create missing parameters on the device as a side effect.
 */
using FenveZa.ElreVia.Plugins.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.AutoCode;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Axis
{
    /// <summary>
    /// Subclasses fix AxisType and supply AddCustomProperties; instances come from
    /// FromDeviceObject, which sets Name, ParameterSet, ObjectId and ParentObjectId, since all
    /// their setters are private.
    /// </summary>
    public abstract class AxisSettings
    {
        #region Compatibility Fixes Constants

        /// <summary>
        /// Written as the pole-pitch arguments, and reported in a warning, only when the PLCopen
        /// library version is at or below its v1.9.0 minimum while the axis DDF version is above
        /// its own v1.9.0 minimum.
        /// </summary>
        private const int DefaultPolePitch = 10;
        /// <summary>
        /// Written as the MotorEncoder argument for Drive axes, and named in a warning, under the
        /// same library and DDF version condition as DefaultPolePitch.
        /// </summary>
        private const int DefaultMotorEncoder = 2;

        #endregion

        /// <summary>
        /// NumberStyles.Number accepts surrounding whitespace, a leading or trailing sign, group
        /// separators and a decimal point; identifiers and integer values are read with it under
        /// the current UI culture, while most decimal values use the invariant culture instead.
        /// </summary>
        private const NumberStyles DefaultNumberStyle = NumberStyles.Number;

        #region Parameter addresses

        /// <summary>
        /// Each parameter's Identifier is parsed as a long and matched against these constants in
        /// GenerateImplementationBlock, so a constant must equal the identifier text exactly in
        /// numeric value.
        /// </summary>
        private const long UNITS_ADDRESS = 450000000;
        private const long ROLLOVER_ADDRESS = 450000001;
        private const long DECIMAL_PLACES_ADDRESS = 450000002;
        private const long SRAMP_ENABLE_ADDRESS = 450000003;
        private const long TURNS_ADDRESS = 450000004;
        private const long USER_UNITS_ADDRESS = 450000005;
        private const long DUAL_LOOP_USER_UNITS_ADDRESS = 450000006;
        private const long DUAL_LOOP_TURNS_ADDRESS = 450000007;
        private const long GEARING_MODE_ADDRESS = 450000008;
        private const long GEARING_SECONDARY_ADDRESS = 450000009;
        private const long VIRTUAL_MASTER_ADDRESS_ADDRESS = 450000012;
        private const long RESET_MODE_ADDRESS = 450000014;
        private const long TO_RELATIVE_COMMANDED_ADDRESS = 450000015;
        private const long LEGACY_PARAMETER_1_ADDRESS = 450000018;
        private const long LEGACY_PARAMETER_2_ADDRESS = 450000019;
        private const long LEGACY_PARAMETER_3_ADDRESS = 450000020;
        private const long SRAMP_ACCEL_ADDRESS = 450000022;
        private const long SRAMP_DECEL_ADDRESS = 450000023;
        private const long SRAMP_JERK_ADDRESS = 450000024;
        private const long OUTPUT_INVERT_ADDRESS = 450000037;
        private const long AUTOMATION_INTERFACE_PARAMETER = 450000038;
        private const long FEEDBACK_LINEAR_ADDRESS = 450000039;
        private const long LEGACY_PARAMETER_4_ADDRESS = 450000040;
        private const long ENABLE_ROLLOVER_ADDRESS = 450000042;
        private const long ADD_ON_REGISTER_ADDRESS = 450000043;
        private const long LEGACY_PARAMETER_5_ADDRESS = 450000044;
        private const long LEGACY_PARAMETER_6_ADDRESS = 450000046;
        private const long DUAL_LOOP_FEEDBACK_LINEAR_ADDRESS = 450000047;
        private const long LIMIT_REVERSE_JERK_ADDRESS = 450000048;
        private const long HOMING_JERK_MAX_ADDRESS = 450000049;
        //these parameters now exist in the plc code, but they should be created just incase this device has been created on earlier version with old plcode library
        private const long DUAL_LOOP_HIDDEN_ADDRESS = 450000050;
        private const long GEARING_HIDDEN_ADDRESS = 450000051;
        private const long PERSIST_OFFSET_ENABLED_ADDRESS = 450000052;
        private const long PERSISTENT_OFFSET_ADDRESS = 450000053;
        private const long ENCODER_TURNS_ADDRESS = 450010002;
        private const long LEGACY_PARAMETER_7_ADDRESS = 450010003;
        /// <summary>
        /// Written only when the PLCopen library is newer than the v1.9.0 minimum, the opposite
        /// gate to the legacy parameters.
        /// </summary>
        private const long CURRENT_LIBRARY_PARAMETER_ADDRESS = 450010007;
        /// <summary>
        /// Values of these four pass through RemoteAxisParamOrDefault, so a blank entry is treated
        /// as "0" before it is mapped, converted or wrapped.
        /// </summary>
        private const long REMOTE_DEVICE = 450030001;
        private const long REMOTE_IP_ADDRESS = 450030002;
        private const long REMOTE_DEVICE_ID = 450030003;
        private const long REMOTE_PLC_CYCLE = 450030004;

        #endregion

        /// <summary>
        /// Replaced on every GenerateImplementationBlock call with one entry under the compiler
        /// message category; GetBuildMessages hands out this same instance, so a later generation
        /// clears what an earlier caller received.
        /// </summary>
        private Dictionary<IMessageCategory, List<IMessage>> _buildMessages = new Dictionary<IMessageCategory, List<IMessage>>();

        /// <summary>
        /// Looked up from the global environment on each access rather than cached.
        /// </summary>
        private IAutoCodeFactories Factories
        {
            get
            {
                return APEnvironment.AutoCodeManager.Factories;
            }
        }

        /// <summary>
        /// Fixed per subclass and drives every branch below: which call is opened, which parameters
        /// are kept, and which scaling and compatibility arguments are appended.
        /// </summary>
        public abstract AxisType AxisType { get; }

        public string Name { get; private set; }

        public Guid ObjectId { get; private set; }

        /// <summary>
        /// Assigned with an "as" cast in FromDeviceObject, so it is null when the connector's host
        /// parameter set is not an IParameterSet5.
        /// </summary>
        public IParameterSet5 ParameterSet { get; private set; }

        /// <summary>
        /// Returns -1 for virtual axes. When the parameter is absent it creates it with value "0"
        /// and returns 0 without reading it back; otherwise it parses the stored value and falls
        /// back to 0 on failure. The result is formatted with D3, so a stored "12" becomes
        /// "_Y.P012".
        /// </summary>
        public int PersistOffsetParameter
        {
            get
            {
                if (AxisType == AxisType.Virtual) return -1;

                // Creating the parameter here lets devices made before it existed gain it the
                // first time it is read.
                if (!ParameterSet.Contains(PERSISTENT_OFFSET_ADDRESS))   
                {
                    HelperMethods.CreateParameter(this.ObjectId, PERSISTENT_OFFSET_ADDRESS, "PersistOffsetParameter",
                        AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, "std:USINT", "0");

                    return 0;
                }
            
                int automationInterfaceParameter = 0;
                if (Int32.TryParse(ParameterSet.GetParameter(PERSISTENT_OFFSET_ADDRESS).Value
                    , AxisSettings.DefaultNumberStyle, CultureInfo.CurrentUICulture, out automationInterfaceParameter))
                    return automationInterfaceParameter;

                return 0;
            }
        }

        public Guid ParentObjectId { get; private set; }

        /// <summary>
        /// Text appended as its own line right after the axis argument; an empty string adds
        /// nothing. The first generated parameter is written with no leading comma, so nothing
        /// separates the returned text from that parameter.
        /// </summary>
        protected abstract string AddCustomProperties();

        #region Hidden properties

        /// <summary>
        /// For Drive axes a missing flag is created with "TRUE", which Boolean.Parse accepts
        /// because the match ignores case. Other axis types without the flag report false. A stored
        /// value other than true or false in any case makes Boolean.Parse throw.
        /// </summary>
        private bool IsDualLoopHidden()
        {
            if (!ParameterSet.Contains(DUAL_LOOP_HIDDEN_ADDRESS) && AxisType == AxisType.Drive)
            {
                HelperMethods.CreateParameter(this.ObjectId, DUAL_LOOP_HIDDEN_ADDRESS, "DualLoopHidden",
                    AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, "std:BOOL", "TRUE");
            }
            // Contains is checked again so that non-Drive axes without the flag return false
            // instead of reaching GetParameter.
            return ParameterSet.Contains(DUAL_LOOP_HIDDEN_ADDRESS) && Boolean.Parse(ParameterSet.GetParameter(DUAL_LOOP_HIDDEN_ADDRESS).Value);
        }

        /// <summary>
        /// Same pattern as IsDualLoopHidden: Drive axes get a missing flag created as "TRUE", other
        /// types without it report false.
        /// </summary>
        private bool IsGearingHidden()
        {
            if (!ParameterSet.Contains(GEARING_HIDDEN_ADDRESS) && AxisType == AxisType.Drive)
            {
                HelperMethods.CreateParameter(this.ObjectId, GEARING_HIDDEN_ADDRESS, "GearingHidden",
                    AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, "std:BOOL", "TRUE");
            }
            return ParameterSet.Contains(GEARING_HIDDEN_ADDRESS) && Boolean.Parse(ParameterSet.GetParameter(GEARING_HIDDEN_ADDRESS).Value);
        }

        /// <summary>
        /// Opens the device object read-only in the primary project and reports true only when its
        /// scheduling state is TooFast; the task class name, cycle time and guid outputs are not
        /// used. An object that is not an IDeviceObject gives false.
        /// </summary>
        private bool IsHomingJerkDisabled()
        {
            if (APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.PrimaryProjectHandle
                    , this.ObjectId).Object is IDeviceObject axis)
            {
                SchedulingState schedulingState = HelperMethods.GetSchedulingState(axis, false
                    , out string taskClassName, out IecTimeInterval cycleTime, out Guid taskClassGuid);

                return schedulingState == SchedulingState.TooFast;
            }

            return false;
        }

        /// <summary>
        /// Non-virtual axes get a missing flag created with false.ToString(), which is "False". The
        /// value is read with TryParse, so unparsable text counts as disabled instead of throwing.
        /// Virtual axes always report false.
        /// </summary>
        private bool IsPersistOffsetEnabled()
        {
            if (!ParameterSet.Contains(PERSIST_OFFSET_ENABLED_ADDRESS) 
                && AxisType != AxisType.Virtual)
            {
                HelperMethods.CreateParameter(this.ObjectId, PERSIST_OFFSET_ENABLED_ADDRESS, "PersistOffsetEnabled",
                    AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, "std:BOOL", false.ToString());
            }
            return AxisType != AxisType.Virtual
                && ParameterSet.Contains(PERSIST_OFFSET_ENABLED_ADDRESS)
                && Boolean.TryParse(ParameterSet.GetParameter(PERSIST_OFFSET_ENABLED_ADDRESS).Value, out bool isEnabled)
                && isEnabled;
        }

        #endregion

        /// <summary>
        /// Returns null when the device has no connector with the Child role, taking the first one
        /// found, or when its type number is not one of the four mapped below. Each of those four
        /// numbers maps to exactly one subclass.
        /// </summary>
        public static AxisSettings FromDeviceObject(IDeviceObject axis)
        {
            AxisSettings axisSettings = null;

            IConnector connector = axis.Connectors.Cast<IConnector>()
                .FirstOrDefault(c => c.ConnectorRole == ConnectorRole.Child);
            if (connector != null)
            {
                switch (axis.DeviceIdentification.Type)
                {
                    case 45000:
                        axisSettings = new LocalAxisSettings();
                        break;
                    case 45001:
                        axisSettings = new EncoderAxisSettings();
                        break;
                    case 45002:
                        axisSettings = new VirtualAxisSettings();
                        break;
                    case 45003:
                        axisSettings = new RemoteAxisSettings();
                        break;
                    default:
                        // Returns before any property is set, so callers only ever receive a fully
                        // populated instance or null.
                        return null; // not a valid axis type
                }

                axisSettings.Name = axis.MetaObject.Name;
                // The "as" cast leaves ParameterSet null for a host parameter set of another type,
                // and later members then fail on first use.
                axisSettings.ParameterSet = connector.HostParameterSet as IParameterSet5;
                axisSettings.ObjectId = axis.MetaObject.ObjectGuid;
                axisSettings.ParentObjectId = axis.MetaObject.ParentObjectGuid;
            }

            return axisSettings;
        }

        /// <summary>
        /// Null, empty or whitespace-only input becomes "0"; any other text is returned unchanged
        /// and untrimmed, so " 5" stays " 5".
        /// </summary>
        private string RemoteAxisParamOrDefault(string remoteAxisParam)
        {
            if (string.IsNullOrWhiteSpace(remoteAxisParam))
            {
                return "0";
            }
            return remoteAxisParam;
        }

        /// <summary>
        /// Drive axes get a local-axis entry only when the controller library meets the
        /// SetLocalAxis minimum, and Remote axes always get a remote-axis entry; Encoder and
        /// Virtual get none. The "_Instance" argument pairs with the axisName + "_Instance"
        /// references that GenerateImplementationBlock writes for the same two cases, under the
        /// same version test for Drive.
        /// </summary>
        public List<IGlobalsConfigEntry> GenerateIoConfigEntries()
        {
            List<IGlobalsConfigEntry> configEntries = new List<IGlobalsConfigEntry>();

            switch (AxisType)
            {
                case AxisType.Drive:
                    if(HelperMethods.GetPLCopenControllerLibVersion(this.ObjectId) >= MinimumVersions.SetLocalAxis_Library)
                        configEntries.Add(Factories.CreateGlobalsConfigEntry(this.ObjectId, "", 
                            "CTPLCopenController.LocalAxis", true, null, "_Instance"));
                    break;
                case AxisType.Remote:
                    configEntries.Add(Factories.CreateGlobalsConfigEntry(this.ObjectId, "", 
                        "CTPLCopenController.RemoteAxis", true, null, "_Instance"));
                    break;
                case AxisType.Encoder:
                case AxisType.Virtual:
                    break; // no config entries needed
            }
            
            return configEntries;
        }

        /// <summary>
        /// Returns text of the form "Call(\n\tAxis:= Ax1,\n\tP1 := 3,\n\tP2 := 0);", where Call is
        /// chosen by AxisType and each Pn comes from a kept parameter. Errors never stop
        /// generation: they are stored in _buildMessages and the text is still returned, possibly
        /// missing arguments.
        /// </summary>
        public string GenerateImplementationBlock(string axisName)
        {
            List<IMessage> buildMessages = new List<IMessage>();
            StringBuilder sb = new StringBuilder();

            // AxisType values outside these four open no call, but the arguments and the closing
            // ");" are still written.
            switch (AxisType)
            {
                case AxisType.Encoder:
                    sb.AppendLine("InitialiseEncoderAxisRef(");
                    break;
                case AxisType.Virtual:
                    sb.AppendLine("InitialiseVirtualAxisRef(");
                    break;
                case AxisType.Drive:
                    sb.AppendLine("InitialiseRemoteDriveAxisRef(");
                    break;

              case AxisType.Remote:
                    sb.AppendLine("CTPLCopenController.InitialiseCTMotionAxis(");
                    break;
            }

            // Remote axes pass both the axis reference and its instance variable, named by
            // suffixing the axis name with "_Instance"; the other types pass only the axis.
            if (AxisType == AxisType.Remote)
            {
                sb.AppendLine("\tAxisRef:= " + axisName + ",");
                sb.AppendLine("\tAxisInstance:= " + axisName + "_Instance,");
            }
            else
            {
                sb.AppendLine("\tAxis:= " + axisName + ",");
            }
            string customProperties = AddCustomProperties();
            if (customProperties != string.Empty)
            {
                sb.AppendLine(customProperties);
            }

            // -1 marks decimal places as not found or unparsable and is reported after the loop.
            // Each nullable stays null when its parameter is absent, filtered out or skipped for
            // this axis type, which later turns into a missing-parameter error.
            int decimalPlaces = -1;
            string unitsParam = null;
            string userUnitsPropertyName = null;
            decimal? userUnits = null;
            string turnsPropertyName = null;
            decimal? turns = null;
            string dualLoopUserUnitsPropertyName = null;
            decimal? dualLoopUserUnits = null;
            string dualLoopTurnsPropertyName = null;
            decimal? dualLoopTurns = null;
            decimal? resetMode = null;
            decimal? accelerationAppl = null;
            decimal? decelerationAppl = null;
            decimal? jerkAppl = null;

            bool isFirstParameter = true;
            // Both versions are read once here and reused by the version gates in the loop and in
            // the compatibility arguments after it.
            Version axisDdfVersion = HelperMethods.GetAxisDdfVersion(ObjectId);
            Version plcopenLibVersion = HelperMethods.GetPlcopenLibraryVersion(ObjectId);
            for (int parameterIndex = 0; parameterIndex < ParameterSet.Count; parameterIndex++)
            {
                // Parameters tagged "MotionManagerSection" are left out entirely, and a null
                // FilterFlags list counts as untagged.
                if (ParameterSet[parameterIndex].FilterFlags?.Any(f => f == "MotionManagerSection") ?? false)
                {
                    continue;
                }

                // Cases in this first switch consume the parameter, which is never written in
                // place: either dropped, or captured so turns and user units can be scaled
                // together after the loop. A non-numeric identifier makes long.Parse throw.
                switch (long.Parse(ParameterSet[parameterIndex].Identifier, DefaultNumberStyle, CultureInfo.CurrentUICulture))
                {
                    // These flags are only read through other parameters' handling or the
                    // hidden-property checks, never written as arguments themselves.
                    case AUTOMATION_INTERFACE_PARAMETER:
                    case ENABLE_ROLLOVER_ADDRESS:
                    case DUAL_LOOP_HIDDEN_ADDRESS:
                    case GEARING_HIDDEN_ADDRESS:
                    case PERSIST_OFFSET_ENABLED_ADDRESS:
                    case PERSISTENT_OFFSET_ADDRESS:
                        continue;
                    case UNITS_ADDRESS:
                        unitsParam = ParameterSet[parameterIndex].Value;
                        continue;
                    // ENCODER_TURNS and TURNS fill the same locals, but each is kept for disjoint
                    // axis types, so neither overwrites the other. Non-matching axis types drop
                    // the parameter.
                    case ENCODER_TURNS_ADDRESS:
                        if (AxisType != AxisType.Encoder) continue;
                        turnsPropertyName = ParameterSet[parameterIndex].VisibleName;
                        // Invariant culture means a period is the decimal separator whatever the
                        // UI language, and text that is not a number makes decimal.Parse throw.
                        turns = decimal.Parse(ParameterSet[parameterIndex].Value
                            , NumberStyles.Number, CultureInfo.InvariantCulture);
                        continue;
                    case TURNS_ADDRESS:
                        if (AxisType != AxisType.Drive && AxisType != AxisType.Remote) continue;
                        turnsPropertyName = ParameterSet[parameterIndex].VisibleName;
                        turns = decimal.Parse(ParameterSet[parameterIndex].Value
                            , NumberStyles.Number, CultureInfo.InvariantCulture);
                        continue;
                    case USER_UNITS_ADDRESS:
                        // Virtual axes drop user units; every other type captures them for
                        // scaling.
                        if (AxisType != AxisType.Encoder && AxisType != AxisType.Drive && AxisType != AxisType.Remote) continue;
                        userUnitsPropertyName = ParameterSet[parameterIndex].VisibleName;
                        userUnits = decimal.Parse(ParameterSet[parameterIndex].Value
                            , NumberStyles.Number, CultureInfo.InvariantCulture);
                        continue;
                    case DUAL_LOOP_TURNS_ADDRESS:
                        if (AxisType != AxisType.Drive) continue;
                        dualLoopTurnsPropertyName = ParameterSet[parameterIndex].VisibleName;
                        dualLoopTurns = decimal.Parse(ParameterSet[parameterIndex].Value
                            , NumberStyles.Number, CultureInfo.InvariantCulture);
                        continue;
                    case DUAL_LOOP_USER_UNITS_ADDRESS:
                        if (AxisType != AxisType.Drive) continue;
                        dualLoopUserUnitsPropertyName = ParameterSet[parameterIndex].VisibleName;
                        dualLoopUserUnits = decimal.Parse(ParameterSet[parameterIndex].Value
                            , NumberStyles.Number, CultureInfo.InvariantCulture);
                        continue;
                }

                // Parameters reaching this point are written unless a case below uses continue; a
                // case that breaks keeps the visible name and value, possibly after rewriting
                // either one.
                string parameterName = ParameterSet[parameterIndex].VisibleName;
                string parameterValue = ParameterSet[parameterIndex].Value;
                switch (long.Parse(ParameterSet[parameterIndex].Identifier, DefaultNumberStyle, CultureInfo.CurrentUICulture))
                {
                    // Decimal places are written as stored and also remembered; an unparsable
                    // value is still written but leaves decimalPlaces at -1, which triggers the
                    // error after the loop.
                    case DECIMAL_PLACES_ADDRESS:
                        if (!int.TryParse(parameterValue, DefaultNumberStyle, CultureInfo.CurrentUICulture, out int decimals)) break;
                        decimalPlaces = decimals;
                        break;
                    // With EnableRollover missing, an error is added and the value is written
                    // unchanged. Enabled on a non-encoder axis, the value is written as is.
                    // Enabled on an encoder axis whose reset mode is Absolute1, a warning is added
                    // and 0 is written. Disabled, 0 is always written, so EnableRollover "False"
                    // with rollover "360" writes 0.
                    case ROLLOVER_ADDRESS:
                    {
                        if (! ParameterSet.Contains(ENABLE_ROLLOVER_ADDRESS))
                        {
                            buildMessages.Add(new BuildMessage(string.Format(Properties.Resources.AxisSettings_MissingParameter, "EnableRollover")
                                , Severity.Error, APEnvironment.PrimaryProjectHandle, ObjectId));
                            break;
                        }
                        if (Boolean.Parse(ParameterSet.GetParameter(ENABLE_ROLLOVER_ADDRESS).Value))
                        {
                            if (AxisType != AxisType.Encoder) break;

                            if (! ParameterSet.Contains(RESET_MODE_ADDRESS))
                            {
                                buildMessages.Add(new BuildMessage(string.Format(Properties.Resources.AxisSettings_MissingParameter, "ResetMode")
                                    , Severity.Error, APEnvironment.PrimaryProjectHandle, ObjectId));
                            }
                            else if (Int32.Parse(ParameterSet.GetParameter(RESET_MODE_ADDRESS).Value) == ComboBoxEntry.ResetMode_Absolute1.Value)
                            {
                                buildMessages.Add(new BuildMessage(Properties.Resources.InvalidResetModeEncoderRollover
                                    , Severity.Warning, APEnvironment.PrimaryProjectHandle, ObjectId));
                                parameterValue = "0";
                            }
                        }
                        else
                        {
                            parameterValue = "0";
                        }
                        break;
                    }
                    // Written only for PLCopen libraries newer than the v1.9.0 minimum; encoder
                    // axes use "FeedbackLinear" and all others "MotorFeedbackLinear" in place of
                    // the visible name.
                    case FEEDBACK_LINEAR_ADDRESS:
                    {
                        if (plcopenLibVersion <= MinimumVersions.MCS_v1_9_0_Library) continue;
                        if (AxisType == AxisType.Encoder)
                        {
                            parameterName = "FeedbackLinear";
                        }
                        else
                        {
                            parameterName = "MotorFeedbackLinear";
                        }
                        break;
                    }
                    // Same version gate as the motor feedback flag, with a fixed argument name.
                    case DUAL_LOOP_FEEDBACK_LINEAR_ADDRESS:
                    {
                        if (plcopenLibVersion <= MinimumVersions.MCS_v1_9_0_Library) continue;
                        parameterName = "DualLoopFeedbackLinear";
                        break;
                    }
                    case CURRENT_LIBRARY_PARAMETER_ADDRESS:
                    {
                        if (plcopenLibVersion <= MinimumVersions.MCS_v1_9_0_Library) continue;
                        break;
                    }
                    // Written only for libraries at or below the v1.9.0 minimum, the reverse of
                    // the gates above, so each library version gets exactly one of the two sets.
                    case LEGACY_PARAMETER_1_ADDRESS:
                    case LEGACY_PARAMETER_2_ADDRESS:
                    case LEGACY_PARAMETER_3_ADDRESS:
                    case LEGACY_PARAMETER_4_ADDRESS:
                    case LEGACY_PARAMETER_5_ADDRESS:
                    case LEGACY_PARAMETER_6_ADDRESS:
                    case LEGACY_PARAMETER_7_ADDRESS:
                    {
                        if (HelperMethods.GetPlcopenLibraryVersion(ObjectId) > MinimumVersions.MCS_v1_9_0_Library) continue;
                        break;
                    }
                    // Acceleration and deceleration are written normally and also remembered for
                    // the system-maximum arguments that older libraries need.
                    case SRAMP_ACCEL_ADDRESS:
                    {
                        if (decimal.TryParse(parameterValue, DefaultNumberStyle, CultureInfo.InvariantCulture, out decimal maxAccel))
                        {
                            accelerationAppl = maxAccel;
                        }
                        break;
                    }
                    case SRAMP_DECEL_ADDRESS:
                    {
                        if (decimal.TryParse(parameterValue, DefaultNumberStyle, CultureInfo.InvariantCulture, out decimal maxDecel))
                        {
                            decelerationAppl = maxDecel;
                        }
                        break;
                    }
                    // The remembered jerk is read after forcing, so with SRampEnable "False" a
                    // stored jerk of 500 is written as 0 and MaxJerkSystem also becomes 0. A
                    // missing SRampEnable adds an error but keeps the stored value.
                    case SRAMP_JERK_ADDRESS:
                    {
                        if (!ParameterSet.Contains(SRAMP_ENABLE_ADDRESS))
                        {
                            buildMessages.Add(new BuildMessage(string.Format(Properties.Resources.AxisSettings_MissingParameter, "SRampEnable")
                                , Severity.Error, APEnvironment.PrimaryProjectHandle, ObjectId));
                        }
                        else if (!bool.Parse(ParameterSet.GetParameter(SRAMP_ENABLE_ADDRESS).Value))
                        {
                            parameterValue = "0";
                        }
                        if (decimal.TryParse(parameterValue, DefaultNumberStyle, CultureInfo.InvariantCulture, out decimal maxJerk))
                        {
                            jerkAppl = maxJerk;
                        }
                        break;
                    }
                    // When dual loop is hidden, this argument takes OutputInvert's value under its
                    // own name; when dual loop is shown, its own value is written. A missing
                    // OutputInvert adds an error and the original value is kept.
                    case TO_RELATIVE_COMMANDED_ADDRESS:
                    {
                        if (!IsDualLoopHidden())
                        {
                            break;
                        }
                        if (!ParameterSet.Contains(OUTPUT_INVERT_ADDRESS))
                        {
                            buildMessages.Add(new BuildMessage(string.Format(Properties.Resources.AxisSettings_MissingParameter, "OutputInvert")
                                , Severity.Error, APEnvironment.PrimaryProjectHandle, ObjectId));
                            break;
                        }
                        parameterValue = ParameterSet.GetParameter(OUTPUT_INVERT_ADDRESS).Value;
                        break;
                    }
                    // Both gearing arguments are forced to "1" when gearing is hidden; otherwise
                    // the stored values are written.
                    case GEARING_MODE_ADDRESS:
                    case GEARING_SECONDARY_ADDRESS:
                    {
                        if (IsGearingHidden()) parameterValue = "1";
                        break;
                    }
                    // With dual loop hidden, the stored address is replaced by the fixed value
                    // "99".
                    case VIRTUAL_MASTER_ADDRESS_ADDRESS:
                    {
                        if (IsDualLoopHidden())
                        {
                            parameterValue = "99";
                        }
                        break;
                    }
                    // The scheduling check comes first, so a TooFast task writes 0 regardless of
                    // S-ramp. Otherwise the same SRampEnable rules as for S-ramp jerk apply,
                    // without remembering the value.
                    case HOMING_JERK_MAX_ADDRESS:
                    {
                        if (IsHomingJerkDisabled())
                        {
                            parameterValue = "0";
                            break;
                        }
                        if (!ParameterSet.Contains(SRAMP_ENABLE_ADDRESS))
                        {
                            buildMessages.Add(new BuildMessage(string.Format(Properties.Resources.AxisSettings_MissingParameter, "SRampEnable")
                                , Severity.Error, APEnvironment.PrimaryProjectHandle, ObjectId));
                        }
                        else if (!bool.Parse(ParameterSet.GetParameter(SRAMP_ENABLE_ADDRESS).Value))
                        {
                            parameterValue = "0";
                        }
                        break;
                    }
                    // Follows the SRampEnable rules of the jerk cases: disabled writes 0, missing
                    // adds an error and keeps the value.
                    case LIMIT_REVERSE_JERK_ADDRESS:
                    {
                        if (!ParameterSet.Contains(SRAMP_ENABLE_ADDRESS))
                        {
                            buildMessages.Add(new BuildMessage(string.Format(Properties.Resources.AxisSettings_MissingParameter, "SRampEnable")
                                , Severity.Error, APEnvironment.PrimaryProjectHandle, ObjectId));
                        }
                        else if (!bool.Parse(ParameterSet.GetParameter(SRAMP_ENABLE_ADDRESS).Value))
                        {
                            parameterValue = "0";
                        }
                        break;
                    }
                    // Surrounding whitespace, then single quotes, are stripped before the value is
                    // wrapped in ADR. "'MyVar'" becomes "ADR(MyVar)", while "' '" trims to a
                    // single space, counts as blank and becomes "0".
                    case ADD_ON_REGISTER_ADDRESS:
                    {
                        parameterValue = parameterValue.Trim().Trim('\'');
                        parameterValue = string.IsNullOrWhiteSpace(parameterValue) ? "0" : "ADR(" + parameterValue + ")";
                        break;
                    }
                    // Absolute1 on a virtual axis is an error, but the value is still written and
                    // remembered for the persist-offset check after the loop. Non-numeric text
                    // makes decimal.Parse throw.
                    case RESET_MODE_ADDRESS:
                    {
                        if (parameterValue == ComboBoxEntry.ResetMode_Absolute1.Value.ToString()
                            && AxisType == AxisType.Virtual)
                        {
                            buildMessages.Add(new BuildMessage(Properties.Resources.InvalidResetModeAxis
                                , Severity.Error, APEnvironment.PrimaryProjectHandle, ObjectId));
                        }
                        resetMode = decimal.Parse(parameterValue, NumberStyles.Number, CultureInfo.CurrentUICulture);
                        break;
                    }
                    // "1" and "2" each select their own enumeration value; blank, "0" or any other
                    // text falls to the default branch.
                    case REMOTE_DEVICE:
                    {
                        string value = RemoteAxisParamOrDefault(ParameterSet.GetParameter(REMOTE_DEVICE).Value);
                        switch (value)
                        {
                            case "1":
                                value = "CTPLCopenController.CTMOTIONAXIS.M750";
                                break;
                            case "2":
                                value = "CTPLCopenController.CTMOTIONAXIS.M754";
                                break;
                            default: // "0"
                                value = "CTPLCopenController.CTMOTIONAXIS.M700";
                                break;
                        }
                        parameterValue = value;
                        break;
                    }
                    // The helper turns the decimal text into a literal prefixed with "16#", and
                    // blank becomes "0" first; a failed conversion adds an error naming
                    // dwIPAddress.
                    case REMOTE_IP_ADDRESS:
                    {
                        if (!HelperMethods.GetHexStringFromDecimal(RemoteAxisParamOrDefault(ParameterSet.GetParameter(REMOTE_IP_ADDRESS).Value),
                            "16#", out string hexValue))
                        {
                            buildMessages.Add(new BuildMessage(String.Format(Properties.Resources.AxisSettings_InvalidConversion, "dwIPAddress"), Severity.Error, APEnvironment.PrimaryProjectHandle, ObjectId));
                        }

                        parameterValue = hexValue;
                        break;
                    }
                    case REMOTE_DEVICE_ID:
                    {
                        parameterValue = RemoteAxisParamOrDefault(ParameterSet.GetParameter(REMOTE_DEVICE_ID).Value);
                        break;
                    }
                    case REMOTE_PLC_CYCLE:
                    {
                        // The cycle value is wrapped in a time conversion, so "4" becomes
                        // "TO_TIME(4)" and a blank value becomes "TO_TIME(0)".
                        parameterValue = "TO_TIME(" + RemoteAxisParamOrDefault(ParameterSet.GetParameter(REMOTE_PLC_CYCLE).Value) + ")";
                        break;
                    }
                }

                // Commas are written before every argument after the first, so the last argument
                // before ");" has none; every later append also starts with a comma line for the
                // same reason.
                if (isFirstParameter)
                {
                    isFirstParameter = false;
                }
                else
                {
                    sb.AppendLine(",");
                }

                sb.Append("\t" + parameterName + " := " + parameterValue);
            }

            // Only reported here, after the loop; scaling below still runs with the -1 value.
            if (decimalPlaces < 0)
            {
                buildMessages.Add(new BuildMessage(string.Format(Properties.Resources.AxisSettings_MissingParameter, "DecimalPlaces")
                    , Severity.Error, APEnvironment.PrimaryProjectHandle, ObjectId));
            }
            // Used only as the units label in the out-of-range messages.
            if (String.IsNullOrWhiteSpace(unitsParam))
            {
                unitsParam = "User Units";
            }

            // Drive and Remote share the turns and user-units scaling; only Drive also gets the
            // compatibility arguments and dual-loop scaling.
            if (AxisType == AxisType.Drive || AxisType == AxisType.Remote)
            {
                //Acceleration, deceleration, pole pitch and motor encoder handling for older plcode library
                if (AxisType != AxisType.Remote && (plcopenLibVersion <= MinimumVersions.MCS_v1_9_0_Library) && (axisDdfVersion > MinimumVersions.MCS_v1_9_0_Ddf))
                {
                    //Sanity Checks
                    if (!accelerationAppl.HasValue)
                    {
                        // Checked in order, so only the first missing value is reported; when all
                        // three exist, a warning is added and the application maximums are written
                        // as the system maximums.
                        buildMessages.Add(new BuildMessage(string.Format(Properties.Resources.AxisSettings_MissingParameter, "MaxAccelerationAppl"), Severity.Error, APEnvironment.PrimaryProjectHandle, ObjectId));
                    }
                    else if(!decelerationAppl.HasValue)
                    {
                        buildMessages.Add(new BuildMessage(string.Format(Properties.Resources.AxisSettings_MissingParameter, "MaxDecelerationAppl"), Severity.Error, APEnvironment.PrimaryProjectHandle, ObjectId));
                    }
                    else if(!jerkAppl.HasValue)
                    {
                        buildMessages.Add(new BuildMessage(string.Format(Properties.Resources.AxisSettings_MissingParameter, "MaxJerkAppl"), Severity.Error, APEnvironment.PrimaryProjectHandle, ObjectId));
                    }
                    else
                    {
                        buildMessages.Add(new BuildMessage(Properties.Resources.Compatibility_SystemMaximums, Severity.Warning, APEnvironment.PrimaryProjectHandle, ObjectId));
                        sb.AppendLine(",");
                        sb.Append($"\tMaxAccelerationSystem := {accelerationAppl}");
                        sb.AppendLine(",");
                        sb.Append($"\tMaxDecelerationSystem := {decelerationAppl}");
                        sb.AppendLine(",");
                        sb.Append($"\tMaxJerkSystem := {jerkAppl}");
                    }

                    // Both pole-pitch arguments get DefaultPolePitch, and one warning names the
                    // value.
                    buildMessages.Add(new BuildMessage(string.Format(Properties.Resources.Compatibility_PolePitch, DefaultPolePitch), Severity.Warning, APEnvironment.PrimaryProjectHandle, ObjectId));
                    sb.AppendLine(",");
                    sb.Append($"\tMotorEncoderPolePitch := {DefaultPolePitch}");
                    sb.AppendLine(",");
                    sb.Append($"\tDualLoopEncoderPolePitch := {DefaultPolePitch}");

                    // The motor encoder selection gets DefaultMotorEncoder, also reported in a
                    // warning.
                    buildMessages.Add(new BuildMessage(string.Format(Properties.Resources.Compatibility_MotorEncoder, DefaultMotorEncoder), Severity.Warning, APEnvironment.PrimaryProjectHandle, ObjectId));
                    sb.AppendLine(",");
                    sb.Append($"\tMotorEncoder := {DefaultMotorEncoder}");
                }
                // User units are checked before turns, so when both are missing only the
                // user-units error appears.
                if (!userUnits.HasValue)
                {
                    buildMessages.Add(new BuildMessage(string.Format(Properties.Resources.AxisSettings_MissingParameter, "UserUnits")
                        , Severity.Error, APEnvironment.PrimaryProjectHandle, ObjectId));
                }
                else if (!turns.HasValue)
                {
                    buildMessages.Add(new BuildMessage(string.Format(Properties.Resources.AxisSettings_MissingParameter, "LoadTurns")
                        , Severity.Error, APEnvironment.PrimaryProjectHandle, ObjectId));
                }
                else
                {
                    // ScaleValues gets turns, user units and decimal places; on success the scaled
                    // pair is written under the visible names captured in the loop, and on failure
                    // an out-of-range error with no prefix is added.
                    if (HelperMethods.ScaleValues(turns.Value, userUnits.Value, decimalPlaces
                        , out decimal scaledTurns, out decimal scaledUserUnits))
                    {
                        sb.AppendLine(",");
                        sb.Append(string.Format("\t{0} := {1}", turnsPropertyName, scaledTurns));
                        sb.AppendLine(",");
                        sb.Append(string.Format("\t{0} := {1}", userUnitsPropertyName, scaledUserUnits));
                    }
                    else
                    {
                        buildMessages.Add(new BuildMessage(String.Format(Properties.Resources.AxisSettings_OutOfRange
                            , string.Empty, unitsParam), Severity.Error, APEnvironment.PrimaryProjectHandle, ObjectId));
                    }

                    // Only Drive reaches here. With dual loop hidden, both dual-loop arguments are
                    // written as 0; otherwise they are checked and scaled like the primary pair.
                    if (AxisType != AxisType.Remote)
                    {
                        if (IsDualLoopHidden())
                        {
                            sb.AppendLine(",");
                            sb.Append("\t" + dualLoopTurnsPropertyName + " := 0");
                            sb.AppendLine(",");
                            sb.Append("\t" + dualLoopUserUnitsPropertyName + " := 0");
                        }
                        else if (!dualLoopUserUnits.HasValue)
                        {
                            buildMessages.Add(new BuildMessage(string.Format(Properties.Resources.AxisSettings_MissingParameter, "DualLoopUserUnits")
                                , Severity.Error, APEnvironment.PrimaryProjectHandle, ObjectId));
                        }
                        else if (!dualLoopTurns.HasValue)
                        {
                            buildMessages.Add(new BuildMessage(string.Format(Properties.Resources.AxisSettings_MissingParameter, "DualLoopEncoderTurns")
                                , Severity.Error, APEnvironment.PrimaryProjectHandle, ObjectId));
                        }
                        else if (HelperMethods.ScaleValues(dualLoopTurns.Value, dualLoopUserUnits.Value, decimalPlaces
                            , out decimal scaledDualLoopTurns, out decimal scaledDualLoopUserUnits))
                        {
                            sb.AppendLine(",");
                            sb.Append(string.Format("\t{0} := {1}", dualLoopTurnsPropertyName, scaledDualLoopTurns));
                            sb.AppendLine(",");
                            sb.Append(string.Format("\t{0} := {1}", dualLoopUserUnitsPropertyName, scaledDualLoopUserUnits));
                        }
                        else
                        {
                            // The "Dual Loop " prefix tells this message apart from the primary
                            // out-of-range error.
                            buildMessages.Add(new BuildMessage(String.Format(Properties.Resources.AxisSettings_OutOfRange
                                , "Dual Loop ", unitsParam), Severity.Error, APEnvironment.PrimaryProjectHandle, ObjectId));
                        }
                    }
                }
            }
            else if (AxisType == AxisType.Encoder)
            {                
                // Encoder axes get a single pole-pitch argument under the same library and DDF
                // version condition used for Drive.
                if ((plcopenLibVersion <= MinimumVersions.MCS_v1_9_0_Library) && (axisDdfVersion > MinimumVersions.MCS_v1_9_0_Ddf))
                {
                    buildMessages.Add(new BuildMessage(string.Format(Properties.Resources.Compatibility_PolePitch, DefaultPolePitch), Severity.Warning, APEnvironment.PrimaryProjectHandle, ObjectId));
                    sb.AppendLine(",");
                    sb.Append($"\tEncoderPolePitch := {DefaultPolePitch}");
                }

                // Same checks and scaling as for Drive, but a missing turns value is reported as
                // EncoderTurns.
                if (!userUnits.HasValue)
                {
                    buildMessages.Add(new BuildMessage(string.Format(Properties.Resources.AxisSettings_MissingParameter, "UserUnits")
                        , Severity.Error, APEnvironment.PrimaryProjectHandle, ObjectId));
                }
                else if (!turns.HasValue)
                {
                    buildMessages.Add(new BuildMessage(string.Format(Properties.Resources.AxisSettings_MissingParameter, "EncoderTurns")
                        , Severity.Error, APEnvironment.PrimaryProjectHandle, ObjectId));
                }
                else if (HelperMethods.ScaleValues(turns.Value, userUnits.Value, decimalPlaces
                    , out decimal scaledTurns, out decimal scaledUserUnits))
                {
                    sb.AppendLine(",");
                    sb.Append(string.Format("\t{0} := {1}", turnsPropertyName, scaledTurns));
                    sb.AppendLine(",");
                    sb.Append(string.Format("\t{0} := {1}", userUnitsPropertyName, scaledUserUnits));
                }
                else
                {
                    buildMessages.Add(new BuildMessage(String.Format(Properties.Resources.AxisSettings_OutOfRange
                        , string.Empty, unitsParam), Severity.Error, APEnvironment.PrimaryProjectHandle, ObjectId));
                }
            }

            // Virtual axes reach this point with no scaling or compatibility arguments.
            sb.Append(");");
            
            // Under the same controller-library condition as the local-axis config entry, Drive
            // axes get a second call after a blank line that links the axis to its instance
            // variable.
            if (AxisType == AxisType.Drive && HelperMethods.GetPLCopenControllerLibVersion(ObjectId) >= MinimumVersions.SetLocalAxis_Library)
                sb.Append("\n\nCTPLCopenController.SetLocalAxis(" + axisName + ", " + axisName + "_Instance);");

            // When the library supports persisting the reset offset, the reset mode captured in
            // the loop must exist. If the persist offset is enabled, Absolute1 mode prepends an
            // assignment such as "Ax1.OffsetPowerDownSaveLocation := ADR(_Y.P005);" so it precedes
            // the call; any other mode only warns.
            if (HelperMethods.GetPlcopenLibraryVersion(ObjectId) >= MinimumVersions.ResetModePersist_Library)
            {
                if (!resetMode.HasValue)
                {
                    buildMessages.Add(new BuildMessage(string.Format(Properties.Resources.AxisSettings_MissingParameter, "ResetMode")
                        , Severity.Error, APEnvironment.PrimaryProjectHandle, ObjectId));

                }
                else if (IsPersistOffsetEnabled())  // need reference to offset added_onto parameter, if enabled
                {
                    // IsPersistOffsetEnabled is false for virtual axes, so the -1 that
                    // PersistOffsetParameter returns for them never reaches the format.
                    if (resetMode.Value == ComboBoxEntry.ResetMode_Absolute1.Value)
                    {
                        sb.Insert(0, $"{axisName}.OffsetPowerDownSaveLocation := ADR(_Y.P{PersistOffsetParameter:D3});\n");
                    }
                    else
                    {
                        buildMessages.Add(new BuildMessage(Properties.Resources.InvalidResetModePersist
                            , Severity.Warning, APEnvironment.PrimaryProjectHandle, ObjectId));
                    }
                }
            }

            // Clearing first leaves only this run's messages; the list is stored even when empty.
            _buildMessages.Clear();
            _buildMessages.Add(CoreHelper.CreateMessageCategoryInstanceSafe(MessageCategoryGuids.Elrevia.CompilerMessageCategory), buildMessages);

            return sb.ToString();
        }

        /// <summary>
        /// Runs generation again with an empty axis name and discards the text, so the messages
        /// match the current parameters. Parameter creation and other side effects run again too,
        /// and the returned dictionary is the shared field that the next generation clears.
        /// </summary>
        public Dictionary<IMessageCategory, List<IMessage>> GetBuildMessages()
        {
            this.GenerateImplementationBlock(string.Empty);
            return _buildMessages;
        }
    }
}
