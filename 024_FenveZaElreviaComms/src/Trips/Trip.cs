using _3S.ElreVia.Core.Components;

namespace FenveZa.ElreVia.Comms.Trips
{
	/// <summary>
	/// A enhanced trip, including date, time and option and subtrip data.
	/// </summary>
	public class Trip : IEnhancedTrip
	{
		private readonly string _deviceId;
		private readonly int _optionId;

		public int TripNumber { get; private set; }
		public int TripId { get; private set; }

		public string Caption
		{
			get
			{
				return LookupTripCaption();
			}
		}

		public string Date { get; private set; }
		public string Time { get; private set; }
		public int SubTrip { get; private set; }

		public string SubStripCaption
		{
			get
			{
				return LookupSubTripCaption();
			}
		}

		/// <summary>
		/// Create a new trip defined by the data provided.
		/// </summary>
		/// <param name="deviceId">The unique ID of the device to which the trip has occurred.</param>
		/// <param name="number">The trip number</param>
		/// <param name="code">The code id of the trip.</param>
		/// <param name="time">The time the trip occurred.</param>
		/// <param name="date">The date the trip occurred.</param>
		/// <param name="subTrip">The sub-trip which caused the trip</param>
		/// <param name="optionId">The option id of the drive</param>
		public Trip(string deviceId, int number, int code, int time, int date, int subTrip, int optionId)
		{
			_deviceId = deviceId;

			TripNumber = number;
			TripId = code;
			Date = FormatDate(date);
			Time = FormatTime(time);
			SubTrip = subTrip;
			_optionId = optionId;
		}

		#region Private Formatting methods

		/// <summary>
		/// Formats the number as three two-digit groups. For example, 123456 becomes "12:34:56" and
		/// 5 becomes "00:00:05".
		/// </summary>
		private static string FormatTime(int time)
		{
			return string.Format("{0:00:00:00}", time);
		}

		private static string FormatDate(int date)
		{
			// For example, 10524 becomes "01-05-24".
			return string.Format("{0:00-00-00}", date);
		}

		private string LookupTripCaption()
		{
			return TripDataManager.GetTripCaption(_deviceId, TripId);
		}

		private string LookupSubTripCaption()
		{
			return TripDataManager.GetTripCaption(_deviceId, TripId, SubTrip, _optionId);
		}

		#endregion
	}
}
