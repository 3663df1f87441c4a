using PELTELOR.ElreVia.DeviceEditorProfibus.Util;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Config
{
	/// <summary>
	/// The settings of a DP slave's parameter telegram that its editor shows: station status and
	/// watchdog. The watchdog time is 10 ms times both watchdog factors.
	/// </summary>
	internal class SlaveConfigModel : AbstractViewModel
	{
		/// <summary>WD_On in the station status.</summary>
		internal const byte WatchdogOn = 0x08;

		private byte _stationStatus;
		private byte _wdFact1;
		private byte _wdFact2;

		internal byte StationStatus
		{
			get { return _stationStatus; }
		}

		/// <summary>
		/// In ms; 0 when the watchdog is off. Setting it picks the smallest second factor that lets
		/// the first fit into a byte, rounds up to whole 10 ms and switches the watchdog on (off for 0).
		/// </summary>
		internal uint WatchdogTime
		{
			get { return (_stationStatus & WatchdogOn) == 0 ? 0u : 10u * _wdFact1 * _wdFact2; }
			set
			{
				uint units = (value + 9) / 10;
				uint fact2 = (units + 254) / 255;
				if (fact2 > 255)
					fact2 = 255;
				if (fact2 == 0)
					fact2 = 1;
				uint fact1 = (units + fact2 - 1) / fact2;
				_wdFact1 = (byte)System.Math.Min(fact1, 255u);
				_wdFact2 = (byte)fact2;
				_stationStatus = value == 0 ? (byte)(_stationStatus & ~WatchdogOn) : (byte)(_stationStatus | WatchdogOn);
				NotifyPropertyChanged("WatchdogTime");
			}
		}

		public override void LoadData(IConnector con)
		{
			SlavePrmData data = SlavePrmData.Load(con);
			if (data == null)
				return;
			EnableEvents = false;
			_stationStatus = data.stationStatus;
			_wdFact1 = data.wdFact1;
			_wdFact2 = data.wdFact2;
			EnableEvents = true;
		}

		public override void SaveData(IConnector con)
		{
			StructParameter prm = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2).ReadStruct(SlaveParams.SlavePrmData.Id);
			if (!prm.Exists)
				return;
			prm.Write(SlavePrmDataComponents.stationStatus.Name, (System.IConvertible)_stationStatus);
			prm.Write(SlavePrmDataComponents.wdFact1.Name, (System.IConvertible)_wdFact1);
			prm.Write(SlavePrmDataComponents.wdFact2.Name, (System.IConvertible)_wdFact2);
		}
	}
}
