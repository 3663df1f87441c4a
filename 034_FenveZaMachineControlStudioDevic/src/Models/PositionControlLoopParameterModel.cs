using System;
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Util;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Models
{
	/// <summary>
	/// Contains all parameters necessary for the Position Control Loop view of the axis parameter menu.
	/// </summary>
	public class PositionControlLoopParameterModel : AbstractViewModel
	{
		#region Writable Members

		private decimal _positionControlLoopKpGain;
		/// <summary>
		/// The P gain of the position control loop, sent to the motor.
		/// </summary>
		public decimal PositionControlLoopKpGain
		{
			get { return _positionControlLoopKpGain; }
			set
			{
				UpdateProperty("PositionControlLoopKpGain", ref _positionControlLoopKpGain, value);
			}
		}

		private decimal _speedFeedForwardsGain;
		/// <summary>
		/// The Speed Feed Forward gain sent to the motor.
		/// </summary>
		public decimal SpeedFeedForwardsGain
		{
			get { return _speedFeedForwardsGain; }
			set
			{
				UpdateProperty("SpeedFeedForwardsGain", ref _speedFeedForwardsGain, value);
			}
		}

		private decimal _positionControlSpeedClamp;
		/// <summary>
		/// The maximum speed the position control loop can send to the motor.
		/// </summary>
		public decimal PositionControlSpeedClamp
		{
			get { return _positionControlSpeedClamp; }
			set
			{
				UpdateProperty("PositionControlSpeedClamp", ref _positionControlSpeedClamp, value);
			}
		}

		private decimal _inertiaCompensationMode;
		/// <summary>
		/// Whether inertia compensation is on and in what mode. Only supported in rotary axes (AngularLoop).
		/// </summary>
		public decimal InertiaCompensationMode
		{
			get { return _inertiaCompensationMode; }
			set
			{
				UpdateProperty("InertiaCompensationMode", ref _inertiaCompensationMode, value);
			}
		}

		private decimal _maxVelocitySystem;
		/// <summary>
		/// Maximum Velocity of the Axis. No setpoint that exceeds this value should be written into the axis.
		/// </summary>
		public decimal MaxVelocitySystem
		{
			get { return _maxVelocitySystem; }
			set
			{
				UpdateProperty("MaxVelocitySystem", ref _maxVelocitySystem, value);
			}
		}
		#endregion

		#region Read-Only Members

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

		private string _userUnitsName;
		/// <summary>
		/// Name of the user units.
		/// </summary>
		public string UserUnitsName
		{
			get { return _userUnitsName; }
			private set
			{
				UpdateProperty("UserUnitsName", ref _userUnitsName, value);
			}
		}

		private bool _isLinear;
		/// <summary>
		/// True if the axis is a linear axis, false otherwise.
		/// </summary>
		public bool IsLinear
		{
			get { return _isLinear; }
			private set
			{
				UpdateProperty("IsLinear", ref _isLinear, value);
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
			get { return (decimal)Math.Pow(10.0, (int)DecimalPlaces); }
		}

		/// <summary>
		/// Returns the -1 power of the DecimalPlaces value.
		/// 
		/// 10 ^ (decimal places-1)
		/// </summary>
		public decimal DecimalPlacesPowerMinus1
		{
			get { return (decimal)Math.Pow(10.0, (int)DecimalPlaces - 1); }
		}

		/// <summary>
		/// Returns the -3 power of the DecimalPlaces value.
		/// 
		/// 10 ^ (decimal places-3)
		/// </summary>
		public decimal DecimalPlacesPowerMinus3
		{
			get { return (decimal)Math.Pow(10.0, (int)DecimalPlaces - 3); }
		}

		/// <summary>
		/// Returns the -5 power of the DecimalPlaces value.
		/// 
		/// 10 ^ (decimal places-5)
		/// </summary>
		public decimal DecimalPlacesPowerMinus5
		{
			get { return (decimal)Math.Pow(10.0, (int)DecimalPlaces - 5); }
		}
		#endregion

		/// <summary>
		/// Only three read-only values are loaded here; this model has no rollover or S-ramp data.
		/// Ids 450000000 and 450000002 match the limits model.
		/// </summary>
		protected override void LoadReadOnlyData(IConnector con)
		{
			UserUnitsName = HelperMethods.GetParameterStringValue(con, 450000000L, "user units");
			DecimalPlaces = HelperMethods.GetParameterDecimalValue(con, 450000002L, decimal.Zero);
			// Falls back to false when the parameter is missing, so such an axis is treated as not
			// linear.
			IsLinear = HelperMethods.GetParameterBooleanValue(con, 450000039L, false);
		}

		/// <summary>
		/// Each parameter falls back to zero when it cannot be read. The ids must stay identical to
		/// those used in SaveData.
		/// </summary>
		protected override void LoadWritableData(IConnector con)
		{
			PositionControlLoopKpGain = HelperMethods.GetParameterDecimalValue(con, 450000032L, decimal.Zero);
			SpeedFeedForwardsGain = HelperMethods.GetParameterDecimalValue(con, 450000033L, decimal.Zero);
			PositionControlSpeedClamp = HelperMethods.GetParameterDecimalValue(con, 450000045L, decimal.Zero);
			// The inertia compensation mode is a numeric code stored as decimal. It is loaded and
			// saved whatever IsLinear says.
			InertiaCompensationMode = HelperMethods.GetParameterDecimalValue(con, 450000036L, decimal.Zero);
			// Id 450000017 is the system-wide velocity, distinct from the application maximum
			// velocity (450000021) that the limits model edits.
			MaxVelocitySystem = HelperMethods.GetParameterDecimalValue(con, 450000017L, decimal.Zero);
		}

		/// <summary>
		/// Writes the five writable gains and limits back in the same order they are loaded.
		/// Read-only members are not written.
		/// </summary>
		public override void SaveData(IConnector con)
		{
			// A gain loaded as the zero fallback is written back as zero if it was not edited.
			HelperMethods.SetParameterDecimalValue(con, 450000032L, PositionControlLoopKpGain);
			HelperMethods.SetParameterDecimalValue(con, 450000033L, SpeedFeedForwardsGain);
			HelperMethods.SetParameterDecimalValue(con, 450000045L, PositionControlSpeedClamp);
			HelperMethods.SetParameterDecimalValue(con, 450000036L, InertiaCompensationMode);
			HelperMethods.SetParameterDecimalValue(con, 450000017L, MaxVelocitySystem);
		}
	}
}
