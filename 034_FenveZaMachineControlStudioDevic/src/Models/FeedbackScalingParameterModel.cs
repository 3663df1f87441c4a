/*
 * Holds the editable scaling, encoder, gearing, rollover, linked-axis and remote-axis settings of
 * an axis connector as properties backed by numbered host parameters. LoadWritableData reads each
 * parameter through HelperMethods with a fallback value, and SaveData writes the same parameter
 * numbers back from the properties, so the two methods must be changed together when a parameter
 * is added. The DecimalPlacesPower properties derive scale factors from DecimalPlaces each time
 * they are read. EncoderIsLinear and LinkedAxis need matching handling on both sides: which
 * parameter holds the first depends on which parameters the host has, and the second is saved with
 * quotes restored from a flag set on load.
 */
using System;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Util;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Models
{
    public class FeedbackScalingParameterModel : AbstractViewModel
    {
        #region Parameter
        private bool _autoCalculateDecimalPlaces;
        private bool _isLinear;
        private bool _dualLoopIsLinear;
        private bool _encoderIsLinear;
        private decimal _decimalPlaces;
        private bool _outputInvert;
        private bool _inputInvert;
        private decimal _dualLoopPositionBits;
        private decimal _motorPositionBits;
        private decimal _gearInputTurns;
        private decimal _gearOutputTurns;
        private decimal _dualLoopEncoderTurns;
        private decimal _dualLoopUserUnits;
        private decimal _loadTurns;
        private bool _encoderInvert;
        private decimal _encoderPositionBits;
        private decimal _encoderTurns;
        private decimal _userUnits;
        private decimal _offsetPosition;
        private decimal _resetMode;
        private bool _persistOffsetEnabled;
        private decimal _persistOffsetParameter;
        private decimal _dualLoopEncoder;
        private decimal _encoder;
        private string _userUnitsName;
        private bool _enableSRamps;
        private bool _gearingHidden;
        private bool _dualLoopHidden;
        private decimal _rollOverLimit;
        private bool _enableRollover;
        private string _linkedAxis;
        /// <summary>
        /// Set through the out argument when LinkedAxis is read and used only by SaveData to decide
        /// whether to wrap the name in single quotes; it has no property, so editing LinkedAxis
        /// never changes it.
        /// </summary>
        private bool _linkedAxisHadQuotes;
        private decimal _remoteAxisTargetDevice;
        private decimal _remoteAxisDwIpAddress;
        private decimal _remoteAxisEcmpTimeout;

        /// <summary>
        /// Every setting in this region follows one pattern: the getter returns the backing field
        /// and the setter hands the field by reference, with the property name, to the base class's
        /// UpdateProperty.
        /// </summary>
        public bool AutoCalculateDecimalPlaces
        {
            get { return _autoCalculateDecimalPlaces; }
            set { UpdateProperty(nameof(AutoCalculateDecimalPlaces), ref _autoCalculateDecimalPlaces, value); }
        }

        public decimal DecimalPlaces
        {
            get { return _decimalPlaces; }
            set { UpdateProperty(nameof(DecimalPlaces), ref _decimalPlaces, value); }
        }

        public decimal OffsetPosition
        {
            get { return _offsetPosition; }
            set { UpdateProperty(nameof(OffsetPosition), ref _offsetPosition, value); }
        }

        public decimal ResetMode
        {
            get { return _resetMode; }
            set { UpdateProperty(nameof(ResetMode), ref _resetMode, value); }
        }

        public bool PersistOffsetEnabled
        {
            get { return _persistOffsetEnabled; }
            set { UpdateProperty(nameof(PersistOffsetEnabled), ref _persistOffsetEnabled, value); }
        }

        public decimal PersistOffsetParameter
        {
            get { return _persistOffsetParameter; }
            set { UpdateProperty(nameof(PersistOffsetParameter), ref _persistOffsetParameter, value); }
        }

        public decimal Encoder
        {
            get { return _encoder; }
            set { UpdateProperty(nameof(Encoder), ref _encoder, value); }
        }

        public decimal UserUnits
        {
            get { return _userUnits; }
            set { UpdateProperty(nameof(UserUnits), ref _userUnits, value); }
        }

        public decimal EncoderTurns
        {
            get { return _encoderTurns; }
            set { UpdateProperty(nameof(EncoderTurns), ref _encoderTurns, value); }
        }

        public decimal EncoderPositionBits
        {
            get { return _encoderPositionBits; }
            set { UpdateProperty(nameof(EncoderPositionBits), ref _encoderPositionBits, value); }
        }

        public bool EncoderInvert
        {
            get { return _encoderInvert; }
            set { UpdateProperty(nameof(EncoderInvert), ref _encoderInvert, value); }
        }

        public decimal LoadTurns
        {
            get { return _loadTurns; }
            set { UpdateProperty(nameof(LoadTurns), ref _loadTurns, value); }
        }

        public decimal DualLoopUserUnits
        {
            get { return _dualLoopUserUnits; }
            set { UpdateProperty(nameof(DualLoopUserUnits), ref _dualLoopUserUnits, value); }
        }

        public decimal DualLoopEncoderTurns
        {
            get { return _dualLoopEncoderTurns; }
            set { UpdateProperty(nameof(DualLoopEncoderTurns), ref _dualLoopEncoderTurns, value); }
        }

        public decimal GearOutputTurns
        {
            get { return _gearOutputTurns; }
            set { UpdateProperty(nameof(GearOutputTurns), ref _gearOutputTurns, value); }
        }

        public decimal GearInputTurns
        {
            get { return _gearInputTurns; }
            set { UpdateProperty(nameof(GearInputTurns), ref _gearInputTurns, value); }
        }

        public decimal MotorPositionBits
        {
            get { return _motorPositionBits; }
            set { UpdateProperty(nameof(MotorPositionBits), ref _motorPositionBits, value); }
        }

        public decimal DualLoopPositionBits
        {
            get { return _dualLoopPositionBits; }
            set { UpdateProperty(nameof(DualLoopPositionBits), ref _dualLoopPositionBits, value); }
        }

        public bool InputInvert
        {
            get { return _inputInvert; }
            set { UpdateProperty(nameof(InputInvert), ref _inputInvert, value); }
        }

        public bool OutputInvert
        {
            get { return _outputInvert; }
            set { UpdateProperty(nameof(OutputInvert), ref _outputInvert, value); }
        }

        public decimal DualLoopEncoder
        {
            get { return _dualLoopEncoder; }
            set { UpdateProperty(nameof(DualLoopEncoder), ref _dualLoopEncoder, value); }
        }

        public bool IsLinear
        {
            get { return _isLinear; }
            set { UpdateProperty(nameof(IsLinear), ref _isLinear, value); }
        }

        public bool DualLoopIsLinear
        {
            get { return _dualLoopIsLinear; }
            set { UpdateProperty(nameof(DualLoopIsLinear), ref _dualLoopIsLinear, value); }
        }

        /// <summary>
        /// Left unassigned on load when the host has neither parameter 450010007 nor both 450000039
        /// and 450010001, so it then keeps its previous value, false on a new instance.
        /// </summary>
        public bool EncoderIsLinear
        {
            get { return _encoderIsLinear; }
            set { UpdateProperty(nameof(EncoderIsLinear), ref _encoderIsLinear, value); }
        }

        public bool GearingHidden
        {
            get { return _gearingHidden; }
            set { UpdateProperty(nameof(GearingHidden), ref _gearingHidden, value); }
        }

        /// <summary>
        /// Forced to true on load whenever DualLoopEncoder is 99, without reading its own
        /// parameter.
        /// </summary>
        public bool DualLoopHidden
        {
            get { return _dualLoopHidden; }
            set { UpdateProperty(nameof(DualLoopHidden), ref _dualLoopHidden, value); }
        }

        public bool EnableSRamps
        {
            get { return _enableSRamps; }
            set { UpdateProperty(nameof(EnableSRamps), ref _enableSRamps, value); }
        }

        public decimal RollOverLimit
        {
            get { return _rollOverLimit; }
            set { UpdateProperty(nameof(RollOverLimit), ref _rollOverLimit, value); }
        }

        public bool EnableRollover
        {
            get { return _enableRollover; }
            set { UpdateProperty(nameof(EnableRollover), ref _enableRollover, value); }
        }

        /// <summary>
        /// Falls back to "user units" when loaded.
        /// </summary>
        public string UserUnitsName
        {
            get { return _userUnitsName; }
            set { UpdateProperty(nameof(UserUnitsName), ref _userUnitsName, value); }
        }

        /// <summary>
        /// Holds the name with surrounding whitespace trimmed; whether it was quoted is kept
        /// separately in _linkedAxisHadQuotes.
        /// </summary>
        public string LinkedAxis
        {
            get { return _linkedAxis; }
            set { UpdateProperty(nameof(LinkedAxis), ref _linkedAxis, value); }
        }

        public decimal RemoteAxisTargetDevice
        {
            get { return _remoteAxisTargetDevice; }
            set { UpdateProperty(nameof(RemoteAxisTargetDevice), ref _remoteAxisTargetDevice, value); }
        }

        public decimal RemoteAxisDwIpAddress
        {
            get { return _remoteAxisDwIpAddress; }
            set { UpdateProperty(nameof(RemoteAxisDwIpAddress), ref _remoteAxisDwIpAddress, value); }
        }

        /// <summary>
        /// Falls back to 2 on load, where the other two remote-axis values fall back to zero.
        /// </summary>
        public decimal RemoteAxisECMPTimeout
        {
            get { return _remoteAxisEcmpTimeout; }
            set { UpdateProperty(nameof(RemoteAxisECMPTimeout), ref _remoteAxisEcmpTimeout, value); }
        }
        #endregion Parameter
        /// <summary>
        /// Raises 10 to DecimalPlaces truncated to int, computed in double by Math.Pow and cast to
        /// decimal: DecimalPlaces 3 gives 1000, and 2.7 is treated as 2 giving 100. A DecimalPlaces
        /// of 29 or more exceeds the decimal range and the cast throws OverflowException.
        /// </summary>
        public decimal DecimalPlacesPower
        {
            get
            {
                var result = Math.Pow(10, (int)DecimalPlaces);
                return (decimal)result;
            }
        }
        /// <summary>
        /// Same as DecimalPlacesPower with the exponent lowered by one: DecimalPlaces 3 gives 100,
        /// and 0 gives 0.1.
        /// </summary>
        public decimal DecimalPlacesPowerMinus1
        {
            get
            {
                var result = Math.Pow(10, ((int)DecimalPlaces) - 1);
                return (decimal)result;
            }
        }
        /// <summary>
        /// Exponent lowered by three: DecimalPlaces 3 gives 1, and 2 gives 0.1.
        /// </summary>
        public decimal DecimalPlacesPowerMinus3
        {
            get
            {
                var result = Math.Pow(10, ((int)DecimalPlaces) - 3);
                return (decimal)result;
            }
        }
        /// <summary>
        /// Exponent lowered by five: DecimalPlaces 3 gives 0.01, and 6 gives 10.
        /// </summary>
        public decimal DecimalPlacesPowerMinus5
        {
            get
            {
                var result = Math.Pow(10, ((int)DecimalPlaces) - 5);
                return (decimal)result;
            }
        }

        /// <summary>
        /// No parameters are loaded as read-only in this model; all of them come through
        /// LoadWritableData.
        /// </summary>
        protected override void LoadReadOnlyData(IConnector con)
        {
        }

        /// <summary>
        /// Assigns every property through its setter, so each goes through UpdateProperty; the only
        /// order that matters is that DualLoopEncoder is read before DualLoopHidden, whose value
        /// depends on it.
        /// </summary>
        protected override void LoadWritableData(IConnector con)
        {
            // IsLinear and DualLoopIsLinear are read unconditionally with false as the fallback.
            IsLinear = HelperMethods.GetParameterBooleanValue(con, 450000039L, false);
            DualLoopIsLinear = HelperMethods.GetParameterBooleanValue(con, 450000047L, false);
            // EncoderIsLinear prefers its own parameter 450010007 when the host parameter set
            // contains it; in the fallback branch below it reads the same parameter IsLinear just
            // read, so both then hold one value.
            if (con.HostParameterSet.Contains(450010007L))
            {
                EncoderIsLinear = HelperMethods.GetParameterBooleanValue(con, 450010007L, false);
            }
            else if (con.HostParameterSet.Contains(450000039L) &&
                     con.HostParameterSet.Contains(450010001L))
            {
                //       Inherit the setting from IS_LINEAR    This logic (and below) is to support existing older MSE library code as it won't have the new ENIS_LINEAR parameter.
                EncoderIsLinear = HelperMethods.GetParameterBooleanValue(con, 450000039L, false);
            }
            AutoCalculateDecimalPlaces = HelperMethods.GetParameterBooleanValue(con, 450000038L, false);
            // Fallback of 0 makes DecimalPlacesPower 1 and DecimalPlacesPowerMinus1 0.1.
            DecimalPlaces = HelperMethods.GetParameterDecimalValue(con, 450000002L, 0);

            ResetMode = HelperMethods.GetParameterDecimalValue(con, 450000014L, decimal.Zero);
            PersistOffsetEnabled = HelperMethods.GetParameterBooleanValue(con, 450000052L, false);
            PersistOffsetParameter = HelperMethods.GetParameterDecimalValue(con, 450000053L, decimal.Zero);
            // UserUnits, OffsetPosition, EncoderTurns, LoadTurns and DualLoopEncoderTurns fall
            // back to one, while the dual-loop user units and both gear turn counts fall back to
            // zero.
            UserUnits = HelperMethods.GetParameterDecimalValue(con, 450000005L, decimal.One);
            OffsetPosition = HelperMethods.GetParameterDecimalValue(con, 450010001L, decimal.One);
            EncoderTurns = HelperMethods.GetParameterDecimalValue(con, 450010002L, decimal.One);
            // Position bit counts fall back to 16 here and for MotorPositionBits and
            // DualLoopPositionBits.
            EncoderPositionBits = HelperMethods.GetParameterDecimalValue(con, 450010005L, 16m);
            EncoderInvert = HelperMethods.GetParameterBooleanValue(con, 450010006L, false);

            LoadTurns = HelperMethods.GetParameterDecimalValue(con, 450000004L, decimal.One);

            DualLoopUserUnits = HelperMethods.GetParameterDecimalValue(con, 450000006L, decimal.Zero);
            DualLoopEncoderTurns = HelperMethods.GetParameterDecimalValue(con, 450000007L, decimal.One);
            GearOutputTurns = HelperMethods.GetParameterDecimalValue(con, 450000008L, decimal.Zero);
            GearInputTurns = HelperMethods.GetParameterDecimalValue(con, 450000009L, decimal.Zero);
            MotorPositionBits = HelperMethods.GetParameterDecimalValue(con, 450000010L, 16m);
            DualLoopPositionBits = HelperMethods.GetParameterDecimalValue(con, 450000011L, 16m);
            InputInvert = HelperMethods.GetParameterBooleanValue(con, 450000015L, false);
            OutputInvert = HelperMethods.GetParameterBooleanValue(con, 450000037L, false);
            // GearingHidden, and DualLoopHidden below, fall back to true, unlike the other flags,
            // which fall back to false.
            GearingHidden = HelperMethods.GetParameterBooleanValue(con, 450000051L, true);

            Encoder = HelperMethods.GetParameterDecimalValue(con, 450010004L, decimal.Zero);
            DualLoopEncoder = HelperMethods.GetParameterDecimalValue(con, 450000012L, decimal.Zero);
            // A DualLoopEncoder of 99 forces DualLoopHidden to true without reading parameter
            // 450000050; any other value, such as the fallback 0, reads that parameter with true
            // as the fallback. SaveData writes DualLoopHidden either way, so a load with 99
            // followed by a save leaves that parameter true.
            if (DualLoopEncoder == 99m)
            {
                DualLoopHidden = true;
            }
            else
            {
                DualLoopHidden = HelperMethods.GetParameterBooleanValue(con, 450000050L, true);
            }
            UserUnitsName = HelperMethods.GetParameterStringValue(con, 450000000L, "user units");
            
            RollOverLimit = HelperMethods.GetParameterDecimalValue(con, 450000001L, decimal.Zero);
            EnableRollover = HelperMethods.GetParameterBooleanValue(con, 450000042L, false);
            EnableSRamps = HelperMethods.GetParameterBooleanValue(con, 450000003L, false);

            // Trim runs after the read, so surrounding whitespace is dropped from the name; the
            // out argument records in _linkedAxisHadQuotes whether quotes were present, for
            // SaveData to put back.
            LinkedAxis = HelperMethods.GetParameterStringValue(con, 450000043L, string.Empty, out _linkedAxisHadQuotes).Trim();

            // Remote Axis Controller data
            RemoteAxisTargetDevice = HelperMethods.GetParameterDecimalValue(con, 450030001L, decimal.Zero);
            RemoteAxisDwIpAddress = HelperMethods.GetParameterDecimalValue(con, 450030002L, decimal.Zero);
            // Remote-axis values are read as plain decimals; no range is checked here.
            RemoteAxisECMPTimeout = HelperMethods.GetParameterDecimalValue(con, 450030004L, 2m);
        }

        /// <summary>
        /// Writes every property that LoadWritableData reads to the same parameter number, in a
        /// different order; the order matters only for parameter 450000039, which can be written
        /// twice.
        /// </summary>
        public override void SaveData(IConnector con)
        {
            HelperMethods.SetParameterBooleanValue(con, 450000039L, IsLinear);
            HelperMethods.SetParameterBooleanValue(con, 450000047L, DualLoopIsLinear);
            // Mirrors the load choice. In the fallback branch 450000039 is written again with
            // EncoderIsLinear, after the IsLinear write above, so that parameter ends up holding
            // EncoderIsLinear.
            if (con.HostParameterSet.Contains(450010007L))
            {
                HelperMethods.SetParameterBooleanValue(con, 450010007L, EncoderIsLinear);
            }
            else if (con.HostParameterSet.Contains(450000039L) &&
                     con.HostParameterSet.Contains(450010001L))
            {
                HelperMethods.SetParameterBooleanValue(con, 450000039L, EncoderIsLinear);
            }
            HelperMethods.SetParameterBooleanValue(con, 450000038L, AutoCalculateDecimalPlaces);
            HelperMethods.SetParameterDecimalValue(con, 450000002L, DecimalPlaces);
            HelperMethods.SetParameterDecimalValue(con, 450000014L, ResetMode);
            HelperMethods.SetParameterBooleanValue(con, 450000052L, PersistOffsetEnabled);
            HelperMethods.SetParameterDecimalValue(con, 450000053L, PersistOffsetParameter);
            HelperMethods.SetParameterDecimalValue(con, 450010001L, OffsetPosition);
            HelperMethods.SetParameterDecimalValue(con, 450000005L, UserUnits);
            HelperMethods.SetParameterDecimalValue(con, 450010002L, EncoderTurns);
            HelperMethods.SetParameterDecimalValue(con, 450010005L, EncoderPositionBits);
            HelperMethods.SetParameterBooleanValue(con, 450010006L, EncoderInvert);
            HelperMethods.SetParameterDecimalValue(con, 450010004L, Encoder);
            // DualLoopEncoder is saved before DualLoopHidden, but nothing here recomputes the
            // hidden flag from it; the 99 rule applies only on load.
            HelperMethods.SetParameterDecimalValue(con, 450000012L, DualLoopEncoder);

            HelperMethods.SetParameterDecimalValue(con, 450000004L, LoadTurns);

            HelperMethods.SetParameterDecimalValue(con, 450000006L, DualLoopUserUnits);
            HelperMethods.SetParameterDecimalValue(con, 450000007L, DualLoopEncoderTurns);
            HelperMethods.SetParameterDecimalValue(con, 450000008L, GearOutputTurns);
            HelperMethods.SetParameterDecimalValue(con, 450000009L, GearInputTurns);
            HelperMethods.SetParameterDecimalValue(con, 450000010L, MotorPositionBits);
            HelperMethods.SetParameterDecimalValue(con, 450000011L, DualLoopPositionBits);
            HelperMethods.SetParameterBooleanValue(con, 450000015L, InputInvert);
            HelperMethods.SetParameterBooleanValue(con, 450000037L, OutputInvert);
            HelperMethods.SetParameterBooleanValue(con, 450000051L, GearingHidden);
            // Written even when the load forced it to true because DualLoopEncoder was 99.
            HelperMethods.SetParameterBooleanValue(con, 450000050L, DualLoopHidden);

            // The default value of USERUNITSNAME is "user units", but the compiler parameter has been defined as a string
            // and so these two quote characters need the built-in support for strings. ie ""user units"".
            HelperMethods.SetParameterStringValue(con, 450000000L, UserUnitsName);

            // RollOverLimit and EnableRollover are saved independently; a limit is written even
            // when rollover is off.
            HelperMethods.SetParameterDecimalValue(con, 450000001L, RollOverLimit);
            HelperMethods.SetParameterBooleanValue(con, 450000042L, EnableRollover);
            HelperMethods.SetParameterBooleanValue(con, 450000003L, EnableSRamps);

            // The default value of LINKED_AXIS is empty quotes, but the compiler parameter has been defined as a string
            // and so that sting, can either be empty, or these quote characters need the built-in support for strings. ie ""   '' (even nothing at all).
            // We store the fact it originally had quotes around it (string can be ' or ") and store that in a member variable.
            var axisNameWithQuotes = string.Format("{0}{1}{0}", _linkedAxisHadQuotes ? "'" : "", LinkedAxis);
            // Example: LinkedAxis Axis1 with the flag set is written as 'Axis1', with the flag
            // clear as Axis1, and an empty name with the flag set as ''. Because the flag is only
            // a bool, a name first wrapped in double quotes is written back in single quotes.
            HelperMethods.SetParameterStringValue(con, 450000043L, axisNameWithQuotes);

            // Remote Axis Controller data
            HelperMethods.SetParameterDecimalValue(con, 450030001L, RemoteAxisTargetDevice);
            HelperMethods.SetParameterDecimalValue(con, 450030002L, RemoteAxisDwIpAddress);
            HelperMethods.SetParameterDecimalValue(con, 450030004L, RemoteAxisECMPTimeout);
        }
    }
}
