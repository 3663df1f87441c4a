using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using FenveZa.CommsServer;
using FenveZa.ElreVia.Plugins.Common.Annotations;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.ElreVia.Comms.Trips
{
	/// <summary>
	/// Monitors the drive state parameter, and when it reads as tripped, reloads the ten-entry trip
	/// log through background readers.
	/// </summary>
	[TypeGuid("{37212E5F-535B-451D-9FC9-C9AF30913962}")]
	public class TripManager : ITripManager
	{
		private IParameterValueManager _valueManager;
		private string _deviceId;

		private bool _isInitialised;
		private bool _isTripped;
		private IBasicTrip _activeTrip;
		private bool _timeout;

		public int Slot1Id { get; private set; }
		public int Slot2Id { get; private set; }
		public int Slot3Id { get; private set; }
		public int Slot4Id { get; private set; }

		public ObservableCollection<IBasicTrip> Trips { get; private set; }

		/// <summary>
		/// Returns the value manager used by the trip manager.
		/// </summary>
		public IParameterValueManager ValueManager => _valueManager;


		/// <summary>
		/// The default constructor to create a instance of the class
		/// </summary>
		public TripManager()
		{
			Trips = new ObservableCollection<IBasicTrip>();
			// Starts in timeout until the first good monitored value arrives.
			Timeout = true;
		}

		public TripManager(string deviceId, IParameterValueManager valueManager) : this()
		{
			Initialise(deviceId, valueManager);
		}

		/// <summary>
		/// Initialise method, must be called before the manager will monitor the drives parameters
		/// </summary>
		/// <param name="deviceId">The unique ID of the device being monitored</param>
		/// <param name="valueManager"><see cref="IParameterValueManager"/> Reference to the parameter value manager used to manage the parameter connection</param>
		/// <exception cref="ArgumentNullException">Thrown if the value manager is null</exception>
		public void Initialise(string deviceId, IParameterValueManager valueManager)
		{
			if (valueManager == null) throw new ArgumentNullException("valueManager");
			_deviceId = deviceId;
			_valueManager = valueManager;
			_isInitialised = true;
		}

		public void Initialise(IMetaObject meta)
		{
			var device = meta.Object as IDeviceObject;

			// When the object is not a device, for example an application, the nearest device
			// above it is used.
			if (device == null)
			{
				device = ProjectHelper.FindObjectAbove<IDeviceObject>(meta);
			}
			
			if (device.CommunicationSettings.Address is ICTDeviceAddress address)
			{
				FenveZa.CommsServer.Protocol protocol = address.CreateCommsProtocol();
				CommsAddress commsAddress = address.CreateCommsAddress();

				// Any option address is replaced by address 0, so parameters are read from the
				// base drive.
				if (commsAddress != null && commsAddress.OptionAddressAsInteger > 0)
				{
					commsAddress = new CommsAddress(commsAddress, 0);
				}
				
				_valueManager = ComponentManager.Singleton.CreateInstance<IParameterValueManager>(ObjectGuids.Mcs.ParameterManagerGuid);

				if (_valueManager == null)
				{
					throw new InvalidOperationException("No parameter Manager could be found");
				}
				_deviceId = "default";
				_valueManager.Initialise(protocol, commsAddress);
				_isInitialised = true;
			}
		}

		/// <summary>
		/// Whether the drive is operating in timeout conditions.  Returns true while connection between the device and the
		/// controller is lost.
		/// </summary>
		public bool Timeout
		{
			get => _timeout;
			private set
			{
				if (value == _timeout)
					return;

				_timeout = value;
				OnPropertyChanged("Timeout");
			}
		}

		public bool IsDeviceHealthy => (!Timeout) && (!IsTripped);

		/// <summary>
		/// Returns the most recent trip that occurred on the device.
		/// </summary>
		public IBasicTrip ActiveTrip
		{
			get => _activeTrip;
			private set
			{
				// Uses Equals rather than reference comparison, unlike IsTripped, which compares
				// booleans.
				if (Equals(value, _activeTrip))
					return;

				_activeTrip = value;
				OnPropertyChanged("ActiveTrip");
			}
		}


		/// <summary>
		/// Returns whether the drive is tripped or not.
		/// </summary>
		public bool IsTripped
		{
			get => _isTripped;
			private set
			{
				if (_isTripped == value)
					return;
			
				_isTripped = value;

				OnPropertyChanged("IsTripped");
			}
		}

		/// <summary>
		/// Performs a reset of the drive
		/// </summary>
		public bool ResetDrive()
		{
			// Returns false when no value manager is set, because null does not equal PAS_OK.
			return _valueManager?.WriteValue(10, 38,
				new ParameterWithType(new ParameterValueAndStatus(0, new ParameterValue(100)), 0, 0, string.Empty))
				== FenveZa.CommsServer.T_PARAMETER_ACCESS_STATUS.PAS_OK;
		}

		/// <summary>
		/// Clear the drive's hardware trip
		/// </summary>
		public void ResetHardwareTrip()
		{
			// The drive reset runs only after the first write succeeds.
			if (_valueManager?.WriteValue(10, 0,
				new ParameterWithType(new ParameterValueAndStatus(0, new ParameterValue(1299)), 0, 0, string.Empty))
				== FenveZa.CommsServer.T_PARAMETER_ACCESS_STATUS.PAS_OK)
			{
				ResetDrive();
			}

		}

		/// <summary>
		/// Refresh the list of trips.  Clear all new and old values and re-request read.
		/// </summary>
		/// <remarks>
		/// Note that for a trip that has been cleared, a call to this method will decrease the trips sub index and clear
		/// the last trip.
		/// </remarks>
		public void Refresh()
		{
			ParameterWithType parameterValueAndStatus = _valueManager?.ReadValue(10, 101);
			if (parameterValueAndStatus != null &&
				parameterValueAndStatus.ValueAndStatus.Status == FenveZa.CommsServer.T_PARAMETER_ACCESS_STATUS.PAS_OK)
			{
				// State value 9 means tripped.
				IsTripped = (parameterValueAndStatus.ValueAndStatus.Value.UINTData == 9); // Drive state = "Tripped"

				// Fills ten placeholder trips first, so the readers can insert at index TripNumber
				// - 1 in any completion order.
				Trips.Clear();
				for (int i = 1; i < 11; i++)
				{
					Trips.Add(new Trip(String.Empty, i, 0, 0, 0, 0, 0));
				}

				// Slot ids are read synchronously before the readers start, because the readers
				// use them to pick the option id.
				Slot1Id = ReadSlotId(1);
				Slot2Id = ReadSlotId(2);
				Slot3Id = ReadSlotId(3);
				Slot4Id = ReadSlotId(4);

				for (int i = 0; i < 10; i++)
				{
					TripReader reader = new TripReader(this, i, _deviceId);
					reader.RunWorkerCompleted += OnTripReaderCompleted;
					reader.RunWorkerAsync();
				}
			}
		}

		private int ReadSlotId(int slotnumber)
		{
			if (_valueManager != null)
			{
				// Slots 1 to 3 map to 15 to 17. Slot 4 maps to 24.
				int subId = 14 + slotnumber;

				//Id for slot 4 is not sequential , differs to 1-3
				if (slotnumber == 4)
				{
					subId = 24;
				}

				ParameterWithType rValue = _valueManager.ReadValue(subId, 1);

				if (rValue != null && rValue.ValueAndStatus.Status == T_PARAMETER_ACCESS_STATUS.PAS_OK)
				{
					return (int)rValue.ValueAndStatus.Value.UINTData;
				}
			}

			return 0;
		}

		/// <summary>
		/// Starts the trip monitor, which monitors the drives overall status
		/// </summary>
		public void StartMonitoring()
		{
			if (!_isInitialised || _valueManager == null)
			{
				throw new InvalidOperationException("The trip manager needs initialising");
			}
			_valueManager.AddParameterValueMonitor(10, 101, true);
			// The handler is added on every call, so repeated starts deliver each change more than
			// once. StopMonitoring does not remove it.
			_valueManager.MonitoredValueChanged += OnMonitoredValueChanged;
		}

		/// <summary>
		/// Stops the trip monitor
		/// </summary>
		public void StopMonitoring()
		{
			_valueManager?.RemoveParameterValueMonitor(10, 101);
		}

		/// <summary>
		/// Runs once per reader. A reader that returns no trip leaves its placeholder in place and
		/// is not disposed here.
		/// </summary>
		private void OnTripReaderCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			TripReader reader = sender as TripReader;
			IEnhancedTrip trip = e.Result as IEnhancedTrip;
			if (reader != null && trip != null)
			{
				reader.RunWorkerCompleted -= OnTripReaderCompleted;
				reader.Dispose();
				var tripInList = Trips.FirstOrDefault(t => t.TripNumber == trip.TripNumber);
				if (tripInList != null)
				{
					Trips.Remove(tripInList);
				}
				var index = trip.TripNumber - 1;
				// The old entry was removed just before, so inserting at TripNumber - 1 keeps the
				// list in trip-number order.
				Trips.Insert(index, trip);
				// Only trip 1, the newest entry, becomes the active trip.
				if (IsTripped && trip.TripNumber == 1)
				{
					ActiveTrip = trip;
				}
				
				if (!IsTripped) ActiveTrip = null;
			}

			OnPropertyChanged("IsDeviceHealthy");
		}
		
		private void OnMonitoredValueChanged(bool parameterOk, ParameterIDAndValueAndDPs parameterInfo)
		{
			Timeout = !parameterOk;

			if (!Timeout && parameterInfo != null)
			{
				// Every tripped update triggers a full Refresh with ten background reads.
				IsTripped = (parameterInfo.Value.UINTData == 9); // Drive state = "Tripped"

				if (IsTripped)
				{
					Refresh();
				}
			}

			OnPropertyChanged("IsDeviceHealthy");
		}

		#region IDisposable

		public void Dispose()
		{
			StopMonitoring();
			if (_valueManager != null)
			{
				_valueManager.Dispose();
				_valueManager = null;
			}
		}
		#endregion

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		[NotifyPropertyChangedInvocator]
		private void OnPropertyChanged(string propertyName)
		{
			var myEvent = PropertyChanged;
			if (myEvent != null)
			{
				myEvent(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
	}
}
