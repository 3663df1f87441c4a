/*
 * Reads one trip-log entry for a TripManager on a background worker and returns it as a Trip in
 * the worker's result. TripManager.Refresh starts one reader for each entry from 0 to 9 after
 * reading the slot ids, and its completion handler places each result in the trip list.
 */
using System.ComponentModel;
using FenveZa.CommsServer;

namespace FenveZa.ElreVia.Comms.Trips
{
	internal class TripReader : BackgroundWorker
	{
		private IParameterValueManager _valueManager;
		private TripManager _tripManager;
		private int _tripId;
		private string _deviceId;

		internal TripReader(TripManager manager, int tripId, string deviceId)
		{
			_valueManager = manager.ValueManager;
			_tripId = tripId;
			_deviceId = deviceId;
			_tripManager = manager;
			DoWork += OnTripReaderDoWork;
		}

		private void OnTripReaderDoWork(object sender, DoWorkEventArgs e)
		{
			if (_valueManager != null)
			{
				// Reads menu 10 parameters for entry i at 20+i, 41+2i, 42+2i and 70+i; for i = 2
				// these are 22, 45, 46 and 72.
				var index = 20 + _tripId;
				ParameterWithType parameterValueAndStatus = _valueManager.ReadValue(10, index);
				index += 21;
				index += _tripId;
				ParameterWithType subStatus = _valueManager.ReadValue(10, index);
				index = index + 1;
				ParameterWithType dateStatus = _valueManager.ReadValue(10, index);
				index = _tripId + 70;
				ParameterWithType slotStatus = _valueManager.ReadValue(10, index);
				if (parameterValueAndStatus != null && subStatus != null && dateStatus != null && slotStatus != null)
				{
					var id = (int)parameterValueAndStatus.ValueAndStatus.Value.UINTData;
					var date = dateStatus.ValueAndStatus.Value.INTData;
					var subdata = subStatus.ValueAndStatus.Value.INTData;
					var slot = (int)slotStatus.ValueAndStatus.Value.UINTData;
					int optionId = 0;
					
					switch (id)
					{
						case 202: //TripData.Arm.Slot1Trip 
							optionId = _tripManager.Slot1Id;
							break;
						case 207: //TripData.Arm.Slot2Trip 
							optionId = _tripManager.Slot2Id;
							break;
						case 212: //TripData.Arm.Slot3Trip 
							optionId = _tripManager.Slot3Id;
							break;
						case 252: //TripData.Arm.Slot4Trip 
							optionId = _tripManager.Slot4Id;
							break;
						default:
							break;
					}

					// Only the status of the first read is checked; if it is not OK, Result stays
					// null and the manager skips this reader. Entry i becomes trip number i+1.
					if (parameterValueAndStatus.ValueAndStatus.Status == T_PARAMETER_ACCESS_STATUS.PAS_OK)
					{
						e.Result = new Trip(_deviceId, _tripId+1, id, date, subdata, slot, optionId);
					}
				}
			}
		}
	}
}
