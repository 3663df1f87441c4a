/*
 * Tracks the trip state of an I/O device through CAN dictionary objects. Initialise(IMetaObject)
 * must run first to build the protocol and address and load trip captions from the device's custom
 * XML. StartMonitoring then polls object 0x1001 sub 0 through a data loop: a nonzero value leads
 * to a blocking read of 0x1003 sub 1 that becomes a new IoTrip in ActiveTrip, and zero clears it.
 * ActiveTrip drives IsTripped, which together with Timeout drives IsDeviceHealthy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using FenveZa.CommsServer;
using FenveZa.CommsServer.Protocols;
using FenveZa.Common;
using FenveZa.JetBrains.Annotations;

namespace FenveZa.ElreVia.Comms.Trips
{
	[TypeGuid("{EF9CD16B-416E-4B42-ADE0-EC9B4CBBE3BC}")]
	internal class IoTripManager : ITripManager
	{
		/// <summary>
		/// Set only by Initialise(IMetaObject), and only when the device address is an
		/// ICTDeviceAddress; otherwise these stay null.
		/// </summary>
		private Protocol _protocol;
		private CommsAddress _address;
		/// <summary>
		/// Non-null only between a successful StartMonitoring and StopMonitoring; the null check
		/// there prevents a second loop.
		/// </summary>
		private DataLoopUser _loop;

		private bool _isTripped;
		private bool _timeout;
		private IBasicTrip _activeTrip;

		/// <summary>
		/// Empty until Initialise reads this manager's device; each IoTrip it creates takes its
		/// captions from it.
		/// </summary>
		internal Dictionary<int, string> TripsStringDictionary;

		public bool IsTripped
		{
			get => _isTripped;
			private set
			{
				if (_isTripped == value) return;
				_isTripped = value;
				RaisePropertyChanged("IsTripped");
				RaisePropertyChanged("IsDeviceHealthy");
			}
		}

		public bool Timeout
		{
			get => _timeout;
			private set
			{
				if (_timeout == value) return;
				_timeout = value;
				RaisePropertyChanged("Timeout");
				RaisePropertyChanged("IsDeviceHealthy");
			}
		}

		public bool IsDeviceHealthy => (!Timeout) && (!IsTripped);

		public IBasicTrip ActiveTrip
		{
			get => _activeTrip;
			private set
			{
				// Reference comparison: each nonzero error-register update builds a new IoTrip, so
				// ActiveTrip is announced on every such update, even for the same code.
				if (_activeTrip == value) return;
				_activeTrip = value;
				IsTripped = value != null;
				RaisePropertyChanged("ActiveTrip");
			}
		}

		/// <summary>
		/// A <see cref="System.Collections.ObjectModel.ObservableCollection{T}"/> of trips on the device
		/// </summary>
		[NotNull]
		public System.Collections.ObjectModel.ObservableCollection<IBasicTrip> Trips { get; private set; }

		public IoTripManager()
		{
			Trips = new System.Collections.ObjectModel.ObservableCollection<IBasicTrip>();
			TripsStringDictionary = new Dictionary<int, string>();
		}
		

		/// <summary>
		/// Initialisation via a parameter value manager is not supported for this device.
		/// </summary>
		/// <param name="deviceId">The unique ID of the device being monitored</param>
		/// <param name="valueManager"><see cref="IParameterValueManager"/> Reference to the parameter value manager used to manage the parameter connection</param>
		public void Initialise(string deviceId, IParameterValueManager valueManager)
		{
			throw new NotImplementedException("Initalisation via a parameter manager not supported for the IO");
		}

		public void Initialise(IMetaObject meta)
		{
			var device = meta.Object as IDeviceObject;

			if (device.CommunicationSettings.Address is ICTDeviceAddress commsAddress)
			{
				_protocol = commsAddress.CreateCommsProtocol();
				_address = commsAddress.CreateCommsAddress();
				TripsStringDictionary = ReadTripData(device);
			}
		}

		/// <summary>
		/// Expects a TripData element holding a Mnemonic element, whose children carry Value and
		/// Caption attributes, and a Languages element whose first Language child holds entries
		/// with an Id attribute; each Caption is matched to an entry Id and that entry's text is
		/// stored under the hex Value.
		/// </summary>
		private Dictionary<int, string> ReadTripData(IDeviceObject device)
		{
			var tripData = new Dictionary<int, string>();
			string customXml = device.DeviceInfo.Custom;
			var xmlDocument = new XmlDocument();
			// No custom data gives an empty table, so every IoTrip caption reads as unknown.
			if (string.IsNullOrEmpty(customXml)) return tripData;

			try
			{
				xmlDocument.LoadXml(customXml);
				var dataNode = xmlDocument.DocumentElement?.SelectSingleNode("descendant::TripData");
				XmlNode mnemonicNode = dataNode?.SelectSingleNode("descendant::Mnemonic");
				XmlNode languageNode = dataNode?.SelectSingleNode("descendant::Languages")?.SelectSingleNode("descendant::Language");

				if (mnemonicNode != null && languageNode != null)
				{
					foreach (XmlElement node in mnemonicNode)
					{
						string tripId = node.Attributes.GetNamedItem("Value").Value;
						string text = node.Attributes.GetNamedItem("Caption").Value;
						foreach (XmlNode child in languageNode.ChildNodes)
						{
							if (child.Attributes!=null && text == child.Attributes.GetNamedItem("Id").Value)
							{
								// Value is hex with an optional prefix: "0x1A" and "1A" both give
								// key 26.
								if (tripId.ToLowerInvariant().StartsWith("0x"))
								{
									tripId = tripId.Substring("0x".Length);
								}
								tripData.Add(int.Parse(tripId, System.Globalization.NumberStyles.HexNumber), child.InnerText);
							}
						}
					}
				}
			}
			catch (Exception)
			{
				// A parse failure, a missing attribute or a repeated key ends the read and returns
				// the entries already added.
				return tripData;
			}

			return tripData;
		}


		/// <summary>
		/// Performs a reset of the drive
		/// </summary>
		public bool ResetDrive()
		{
			var parameter = new ECMPWriteRequest(
			ParameterID.CANDictionaryObject(0x2002, 0), ParameterValue.CreateINT32Value(1), 0);

			ECMPWriteResponse response;
			// Blocks until the device answers; true only when both the transport status and the
			// first parameter's access status are OK.
			var result = CommsHelper.BlockSendRequest(_protocol, _address, parameter, out response);

			return result == FenveZa.CommsServer.T_RESPONSE_STATUS.RESP_OK &&
				response.ParameterAccessStatuses[0] == FenveZa.CommsServer.T_PARAMETER_ACCESS_STATUS.PAS_OK;
		}

		public void ResetHardwareTrip()
		{
		}

		public void Refresh()
		{
		}

		/// <summary>
		/// Starts the trip monitor, which monitors the drives overall status
		/// </summary>
		public void StartMonitoring()
		{
			if (_loop != null)
				return;

			_loop = new DataLoopUser();
			_loop.ParameterValueUpdated += OnParameterValueUpdated;
			// If Go fails, the loop is dropped and the caller gets an exception; since _loop is
			// null again, StartMonitoring can be called once more.
			if (_loop.Go(_protocol) != FenveZa.CommsServer.T_STATUS.STAT_OK)
			{
				_loop = null;
				throw new InvalidOperationException("Unable to call Go on Data Loop User");
			}

			_loop.AddParameter(_address, ParameterID.CANDictionaryObject(0x1001, 0));
		}

		private void OnParameterValueUpdated(object sender, ParameterUpdatedEventArgs e)
		{
			Timeout = !e.Ok;

			int index = e.Parameter.ParameterID.Index;
			int subIndex = e.Parameter.ParameterID.SubIndex;

			if (index == 0x1001 && subIndex == 0x0)
			{
				ProcessErrorRegister(e.Parameter.Value);
			}
		}

		private void ProcessErrorRegister(ParameterValue pValue)
		{
			if (pValue.UINTData != 0)
			{
				var request = new ECMPReadWithTypeRequest();
				// Sub-index 1 of 0x1003 holds the most recent error entry; a failed read leaves
				// ActiveTrip unchanged.
				request.Parameters.Add(ParameterID.CANDictionaryObject(0x1003, 1));

				ECMPReadWithTypeResponse response;
				if (CommsHelper.BlockSendRequest(_protocol, _address, request, out response) == FenveZa.CommsServer.T_RESPONSE_STATUS.RESP_OK)
				{
					SetActiveTripById(response.ParameterValues[0].ValueAndStatus.Value);
				}
			}
			else
			{
				// A zero register clears ActiveTrip, which also clears IsTripped.
				ActiveTrip = null;
			}
		}

		private void SetActiveTripById(ParameterValue value)
		{
			ActiveTrip = new IoTrip(1, value, TripsStringDictionary);
		}

		/// <summary>
		/// Stops the trip monitor
		/// </summary>
		public void StopMonitoring()
		{
			if (_loop != null)
			{
				_loop.Stop();
				_loop.Dispose();
				_loop = null;
			}
			// Clearing the trip resets IsTripped, but Timeout keeps its last value.
			ActiveTrip = null;
		}


		/// <summary>
		/// Event raised when a value on the class has changed
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#region Private methods

		private void RaisePropertyChanged(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		#endregion

		#region IDisposable

		public void Dispose()
		{
			StopMonitoring();
		}
		#endregion
	}
}
