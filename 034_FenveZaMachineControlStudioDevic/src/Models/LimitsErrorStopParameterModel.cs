using System;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Util;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Models
{
    /// <summary>
    /// This model contains all parameters related to the Limits and Error Stops view of the axis parameter menu.
    /// </summary>
    public class LimitsErrorStopParameterModel : AbstractViewModel
    {
        #region Writable Members
        
        /// <summary>
        /// Read-only like the other members of that region: its setter is private, and it is filled
        /// by LoadReadOnlyData and never written back by SaveData.
        /// </summary>
        private bool _enableSRamps;
        private decimal _homingDeceleration;
        private decimal _homingAcceleration;
        private decimal _homingJerk;
        private decimal _maxPositionLag;
        private bool _enablePositionLagMonitoring;
        private decimal _stopDeceleration;
        private decimal _stopJerk;
        private decimal _hardwareLimitStopMode;
        private decimal _softwareLimitStopMode;
        private decimal _errorStopMode;
        private bool _enablePositiveSoftwareLimit;
        private bool _enableNegativeSoftwareLimit;
        private decimal _positiveSoftwareLimitPosition;
        private decimal _negativeSoftwareLimitPosition;
        private decimal _maxJerkAppl;
        private decimal _maxDecelerationAppl;
        private decimal _maxAccelerationAppl;
        private decimal _maxVelocityAppl;

        /// <summary>
        /// The maximum velocity at whith the axis should run during MC_MoveVelocity. 
        /// </summary>
        public decimal MaxVelocityAppl
        {
            get { return _maxVelocityAppl; }
            set
            {
                UpdateProperty("MaxVelocityAppl", ref _maxVelocityAppl, value);
            }
        }

        /// <summary>
        /// The maximum acceleration at which the axis should accelerate during MC_MoveVelocity. 
        /// </summary>
        public decimal MaxAccelerationAppl
        {
            get { return _maxAccelerationAppl; }
            set
            {
                UpdateProperty("MaxAccelerationAppl", ref _maxAccelerationAppl, value);
            }
        }

        /// <summary>
        /// The maximum deceleration at which the axis should decelerate during MC_MoveVelocity.
        /// </summary>
        public decimal MaxDecelerationAppl
        {
            get { return _maxDecelerationAppl; }
            set
            {
                UpdateProperty("MaxDecelerationAppl", ref _maxDecelerationAppl, value);
            }
        }

        /// <summary>
        /// The maximum jerk at which the axis should accelerare/decelerare due to MC_MoveVelocity.
        /// </summary>
        public decimal MaxJerkAppl
        {
            get { return _maxJerkAppl; }
            set
            {
                UpdateProperty("MaxJerkAppl", ref _maxJerkAppl, value);
            }
        }

        /// <summary>
        /// What action is executed when a hardlimit is reached.
        /// </summary>
        public decimal HardwareLimitStopMode
        {
            get { return _hardwareLimitStopMode; }
            set
            {
                UpdateProperty("HardwareLimitStopMode", ref _hardwareLimitStopMode, value);
            }
        }

        /// <summary>
        /// What action is executed when a softlimit is reached.
        /// </summary>
        public decimal SoftwareLimitStopMode
        {
            get { return _softwareLimitStopMode; }
            set
            {
                UpdateProperty("SoftwareLimitStopMode", ref _softwareLimitStopMode, value);
            }
        }

        /// <summary>
        /// What action is executed when an error occurs.
        /// </summary>
        public decimal ErrorStopMode
        {
            get { return _errorStopMode; }
            set
            {
                UpdateProperty("ErrorStopMode", ref _errorStopMode, value);
            }
        }


        /// <summary>
        /// True if a positive soft limit should be enabled. false otherwise.
        /// </summary>
        public bool EnablePositiveSoftwareLimit
        {
            get { return _enablePositiveSoftwareLimit; }
            set
            {
                UpdateProperty("EnablePositiveSoftwareLimit", ref _enablePositiveSoftwareLimit, value);
            }
        }

        /// <summary>
        /// True if the negative soft limit should be enabled. false otherwise.
        /// </summary>
        public bool EnableNegativeSoftwareLimit
        {
            get { return _enableNegativeSoftwareLimit; }
            set
            {
                UpdateProperty("EnableNegativeSoftwareLimit", ref _enableNegativeSoftwareLimit, value);
            }
        }

        /// <summary>
        /// The position of the positive soft limit
        /// </summary>
        public decimal PositiveSoftwareLimitPosition
        {
            get { return _positiveSoftwareLimitPosition; }
            set
            {
                UpdateProperty("PositiveSoftwareLimitPosition", ref _positiveSoftwareLimitPosition, value);
            }
        }

        /// <summary>
        /// The position of the negative soft limit
        /// </summary>
        public decimal NegativeSoftwareLimitPosition
        {
            get { return _negativeSoftwareLimitPosition; }
            set
            {
                UpdateProperty("NegativeSoftwareLimitPosition", ref _negativeSoftwareLimitPosition, value);
            }
        }

        /// <summary>
        /// The deceleration at which the axes should decelerate in case quick-stop is used.
        /// </summary>
        public decimal StopDeceleration
        {
            get { return _stopDeceleration; }
            set
            {
                UpdateProperty("StopDeceleration", ref _stopDeceleration, value);
            }
        }

        /// <summary>
        /// The jerk at which the axes are abruptly stopped in case a abruptly is executed.
        /// </summary>
        public decimal StopJerk
        {
            get { return _stopJerk; }
            set
            {
                UpdateProperty("StopJerk", ref _stopJerk, value);
            }
        }

        /// <summary>
        /// True if position lag monitoring should be active, false otherwise.
        /// </summary>
        public bool EnablePositionLagMonitoring
        {
            get { return _enablePositionLagMonitoring; }
            set
            {
                UpdateProperty("EnablePositionLagMonitoring", ref _enablePositionLagMonitoring, value);
            }
        }

        /// <summary>
        /// Maximum difference between the measured axis position and the internal set position. 
        /// Triggers a position lag error in the inverter if exceeded.
        /// </summary>
        public decimal MaxPositionLag
        {
            get { return _maxPositionLag; }
            set
            {
                UpdateProperty("MaxPositionLag", ref _maxPositionLag, value);
            }
        }

        /// <summary>
        /// The maximum acceleration at which the axis should accelerate during MC_Home.
        /// </summary>
        public decimal HomingAcceleration
        {
            get { return _homingAcceleration; }
            set
            {
                UpdateProperty("HomingAcceleration", ref _homingAcceleration, value);
            }
        }

        /// <summary>
        /// The maximum deceleration at which the axis should decelerate during MC_Home.
        /// </summary>
        public decimal HomingDeceleration
        {
            get { return _homingDeceleration; }
            set
            {
                UpdateProperty("HomingDeceleration", ref _homingDeceleration, value);
            }
        }

        /// <summary>
        /// The maximum jerk at which the axis should accelerate/decelerate during MC_Home.
        /// </summary>
        public decimal HomingJerk
        {
            get { return _homingJerk; }
            set
            {
                UpdateProperty("HomingJerk", ref _homingJerk, value);
            }
        }

        #endregion

        #region Read-Only Members

        private string _userUnitsName;
        /// <summary>
        /// Name of the uezr Units of the device.
        /// </summary>
        public string UserUnitsName
        {
            get { return _userUnitsName; }
            private set
            {
                UpdateProperty("UserUnitsName", ref _userUnitsName, value);
            }
        }

        /// <summary>
        /// True if sRamps should be active for this axis.
        /// </summary>
        public bool EnableSRamps
        {
            get { return _enableSRamps; }
            private set
            {
                UpdateProperty("EnableSRamps", ref _enableSRamps, value);
            }
        }

        private decimal _decimalPlaces;
        /// <summary>
        /// Amount of decimal points of the position that should be displayed. Only relevant for the converstion between the units for visualization and the internal in case of a rotary axis.
        /// </summary>
        public decimal DecimalPlaces
        {
            get { return _decimalPlaces; }
            private set
            {
                UpdateProperty("DecimalPlaces", ref _decimalPlaces, value);
            }
        }

        private bool _enableRollover;
        /// <summary>
        /// True if rollover should be enabled, false otherwise. Only supported for modulo-axes.
        /// </summary>
        public bool EnableRollover
        {
            get { return _enableRollover; }
            private set
            {
                UpdateProperty("EnableRollover", ref _enableRollover, value);
            }
        }

        private decimal _rollOverLimit;
        /// <summary>
        /// The axes maximum growth in one full loop. Only relevant for modulo-axes. Usually 360 ° for rotary axes.
        /// </summary>
        public decimal RollOverLimit
        {
            get { return _rollOverLimit; }
            private set
            {
                UpdateProperty("RollOverLimit", ref _rollOverLimit, value);
            }
        }
        
        #endregion

        #region Calculated Members

        /// <summary>
        /// Returns the power of the DecimalPlaces value.
        /// 
        /// 10 ^ decimal places
        /// </summary>
        public decimal DecimalPlacesPower
        {
            // The cast to int drops any fraction before the power is taken, so 2.7 decimal places
            // gives 10^2 = 100. A DecimalPlaces of 0 gives 1.
            get { return (decimal)Math.Pow(10.0, (int)DecimalPlaces); }
        }

        /// <summary>
        /// Returns the -1 power of the DecimalPlaces value.
        /// 
        /// 10 ^ (decimal places-1)
        /// </summary>
        public decimal DecimalPlacesPowerMinus1
        {
            // For DecimalPlaces 0 the exponent is -1, so this returns 0.1 rather than an integer.
            // For DecimalPlaces 3 it returns 100.
            get { return (decimal)Math.Pow(10.0, (int)DecimalPlaces - 1); }
        }

        /// <summary>
        /// Returns the -3 power of the DecimalPlaces value.
        /// 
        /// 10 ^ (decimal places-3)
        /// </summary>
        public decimal DecimalPlacesPowerMinus3
        {
            // For DecimalPlaces 3 this returns 10^0 = 1. For DecimalPlaces 1 it returns 0.01.
            get { return (decimal)Math.Pow(10.0, (int)DecimalPlaces - 3); }
        }

        /// <summary>
        /// Returns the -5 power of the DecimalPlaces value.
        /// 
        /// 10 ^ (decimal places-5)
        /// </summary>
        public decimal DecimalPlacesPowerMinus5
        {
            // For DecimalPlaces 6 this returns 10. For DecimalPlaces 2 it returns 0.001. The
            // result passes through double before the cast back to decimal.
            get { return (decimal)Math.Pow(10.0, (int)DecimalPlaces - 5); }
        }
        
        #endregion

        /// <summary>
        /// Fills the members that the view shows but never saves. It uses the same parameter ids as
        /// the other model for user units and decimal places, so both views agree on them.
        /// </summary>
        protected override void LoadReadOnlyData(IConnector con)
        {
            // When the parameter cannot be read, the text "user units" is shown in place of a unit
            // name.
            UserUnitsName = HelperMethods.GetParameterStringValue(con, 450000000L, "user units");
            // With the fallback of zero, DecimalPlacesPower becomes 1 and the minus-N powers
            // become fractions.
            DecimalPlaces = HelperMethods.GetParameterDecimalValue(con, 450000002L, decimal.Zero);
            EnableSRamps = HelperMethods.GetParameterBooleanValue(con, 450000003L, false);
            EnableRollover = HelperMethods.GetParameterBooleanValue(con, 450000042L, false);
            // RollOverLimit is read even when EnableRollover comes back false. The two values are
            // loaded independently.
            RollOverLimit = HelperMethods.GetParameterDecimalValue(con, 450000001L, decimal.Zero);
        }

        /// <summary>
        /// Writes back only the writable members, each to the same id it was loaded from in
        /// LoadWritableData. A setter added to a writable property must also be added here and
        /// there, or its edits are lost or never shown.
        /// </summary>
        public override void SaveData(IConnector con)
        {
            // Decimal values are sent as they stand, so a 0 written here may be the read fallback
            // from LoadWritableData rather than a value the user entered.
            HelperMethods.SetParameterDecimalValue(con, 450000021L, MaxVelocityAppl);
            HelperMethods.SetParameterDecimalValue(con, 450000022L, MaxAccelerationAppl);
            HelperMethods.SetParameterDecimalValue(con, 450000023L, MaxDecelerationAppl);
            HelperMethods.SetParameterDecimalValue(con, 450000024L, MaxJerkAppl);
            // The stop modes are held as decimal codes and written as numbers. Nothing here checks
            // them against a set of allowed values.
            HelperMethods.SetParameterDecimalValue(con, 450000029L, HardwareLimitStopMode);
            HelperMethods.SetParameterDecimalValue(con, 450000030L, SoftwareLimitStopMode);
            HelperMethods.SetParameterDecimalValue(con, 450000041L, ErrorStopMode);
            // The positive and negative limit enables use ids that are not next to their limit
            // positions (0031 and 0013 versus 0026 and 0027). Keep each pairing exactly as in
            // LoadWritableData.
            HelperMethods.SetParameterBooleanValue(con, 450000031L, EnablePositiveSoftwareLimit);
            HelperMethods.SetParameterBooleanValue(con, 450000013L, EnableNegativeSoftwareLimit);
            // No ordering between the positive and negative limit positions is enforced here.
            // Whatever the view holds is written.
            HelperMethods.SetParameterDecimalValue(con, 450000026L, PositiveSoftwareLimitPosition);
            HelperMethods.SetParameterDecimalValue(con, 450000027L, NegativeSoftwareLimitPosition);
            HelperMethods.SetParameterDecimalValue(con, 450000025L, StopDeceleration);
            // The jerk parameters sit at 0048 and 0049, apart from their acceleration and
            // deceleration siblings.
            HelperMethods.SetParameterDecimalValue(con, 450000048L, StopJerk);
            HelperMethods.SetParameterBooleanValue(con, 450000016L, EnablePositionLagMonitoring);
            HelperMethods.SetParameterDecimalValue(con, 450000028L, MaxPositionLag);
            HelperMethods.SetParameterDecimalValue(con, 450000034L, HomingAcceleration);
            HelperMethods.SetParameterDecimalValue(con, 450000035L, HomingDeceleration);
            HelperMethods.SetParameterDecimalValue(con, 450000049L, HomingJerk);
        }

        /// <summary>
        /// Any parameter that cannot be read falls back to zero or false. Each assignment goes
        /// through UpdateProperty, which is passed the property name.
        /// </summary>
        protected override void LoadWritableData(IConnector con)
        {
            // The order here mirrors SaveData, so a property can be matched line by line between
            // the two methods.
            MaxVelocityAppl = HelperMethods.GetParameterDecimalValue(con, 450000021L, decimal.Zero);
            MaxAccelerationAppl = HelperMethods.GetParameterDecimalValue(con, 450000022L, decimal.Zero);
            MaxDecelerationAppl = HelperMethods.GetParameterDecimalValue(con, 450000023L, decimal.Zero);
            MaxJerkAppl = HelperMethods.GetParameterDecimalValue(con, 450000024L, decimal.Zero);
            HardwareLimitStopMode = HelperMethods.GetParameterDecimalValue(con, 450000029L, decimal.Zero);
            SoftwareLimitStopMode = HelperMethods.GetParameterDecimalValue(con, 450000030L, decimal.Zero);
            ErrorStopMode = HelperMethods.GetParameterDecimalValue(con, 450000041L, decimal.Zero);
            EnablePositiveSoftwareLimit = HelperMethods.GetParameterBooleanValue(con, 450000031L, false);
            EnableNegativeSoftwareLimit = HelperMethods.GetParameterBooleanValue(con, 450000013L, false);
            PositiveSoftwareLimitPosition = HelperMethods.GetParameterDecimalValue(con, 450000026L, decimal.Zero);
            NegativeSoftwareLimitPosition = HelperMethods.GetParameterDecimalValue(con, 450000027L, decimal.Zero);
            StopDeceleration = HelperMethods.GetParameterDecimalValue(con, 450000025L, decimal.Zero);
            StopJerk = HelperMethods.GetParameterDecimalValue(con, 450000048L, decimal.Zero);
            EnablePositionLagMonitoring = HelperMethods.GetParameterBooleanValue(con, 450000016L, false);
            MaxPositionLag = HelperMethods.GetParameterDecimalValue(con, 450000028L, decimal.Zero);
            HomingAcceleration = HelperMethods.GetParameterDecimalValue(con, 450000034L, decimal.Zero);
            HomingDeceleration = HelperMethods.GetParameterDecimalValue(con, 450000035L, decimal.Zero);
            HomingJerk = HelperMethods.GetParameterDecimalValue(con, 450000049L, decimal.Zero);
        }
    }
}
