using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;

using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Monitoring;
using FenveZa.OfflineCyclicData.ViewModel;
using FenveZa.ElreVia.Common.ViewModel;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.OfflineCyclicData.Controls.Links.ViewModel
{
	using System.Collections.ObjectModel;
	using Devices;

	/// <summary>
	/// View model for the <see cref="LogicalEntityView"/> logical view.
	/// </summary>
	public sealed class LogicalLinkViewModel : ViewModelBase
	{
		/// <summary>
		/// Raised through OnPropertyChanged only when the value actually changes, so bound views
		/// refresh once per real change.
		/// </summary>
		private bool _isSelected;

		/// <summary>
		/// Null until monitoring is first enabled; IsOnline treats null and empty alike as offline.
		/// </summary>
		private List<ILinkMonitor> _monitors; // Cached active monitors for quick access
		/// <summary>
		/// Pairs a monitor's object guid with the device monitor; filled only for devices flagged
		/// as easy-mode.
		/// </summary>
		private List<Tuple<Guid, IDeviceMonitor>> _EasyModeLinkDevices;

		private LogicalLinkState _overallState;

		#region Details Data

		/// <summary>
		/// Gets the transmitting link stub.
		/// </summary>
		/// <value>
		/// The transmitting link stub.
		/// </value>
		public CyclicLinkViewModel PublishLink { get; private set;}

		/// <summary>
		/// Gets the subscribe link stubs.
		/// </summary>
		/// <value>
		/// The subscribe link stubs.
		/// </value>
		public ObservableCollection<CyclicLinkViewModel> SubscribeLinks { get; private set; }

		/// <summary>
		/// Gets the publisher.
		/// </summary>
		/// <value>
		/// The publisher.
		/// </value>
		public LinkableDeviceBase Publisher { get; private set; }

		/// <summary>
		/// Gets the subscribers.
		/// </summary>
		/// <value>
		/// The subscribers.
		/// </value>
		public ObservableCollection<LinkableDeviceBase> Subscribers { get; private set; }

		/// <summary>
		/// Gets the error descriptions.
		/// </summary>
		/// <value>
		/// The error descriptions.
		/// </value>
		public ObservableCollection<string> Errors { get; private set; }

		#endregion Details Data

		/// <summary>
		/// Initializes a new instance of the <see cref="LogicalLinkViewModel"/> class.
		/// </summary>
		private LogicalLinkViewModel()
		{
			Errors = new ObservableCollection<string>();
		}


		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="LogicalLinkViewModel"/> class.
		/// </summary>
		/// <param name="publishLink">The transmit link.</param>
		/// <param name="subscribeLink">The subscribe link.</param>
		public LogicalLinkViewModel(CyclicLinkViewModel publishLink, CyclicLinkViewModel subscribeLink) : this()
		{
			// This constructor leaves Publisher null and registers with no device, so
			// EnableMonitoring will skip the publishing side.
			PublishLink = publishLink;
			SubscribeLinks = new ObservableCollection<CyclicLinkViewModel>{ subscribeLink };
			Subscribers = new ObservableCollection<LinkableDeviceBase>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LogicalLinkViewModel"/> class.
		/// </summary>
		/// <param name="publishLink">The transmit link.</param>
		/// <param name="subscribeLink">The subscibe link.</param>
		/// <param name="publisher">The publisher.</param>
		/// <param name="subscriber">The subscibing device.</param>
		public LogicalLinkViewModel(CyclicLinkViewModel publishLink, CyclicLinkViewModel subscribeLink, LogicalLinkDevice publisher, LogicalLinkDevice subscriber) : this()
		{
			PublishLink = publishLink;
			SubscribeLinks = new ObservableCollection<CyclicLinkViewModel> { subscribeLink };
			Publisher = publisher;
			Subscribers = new ObservableCollection<LinkableDeviceBase> { subscriber };

			// Registers this link with both devices so each device can list the logical links it
			// takes part in.
			publisher.LogicalLinks.Add(this);
			subscriber.LogicalLinks.Add(this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LogicalLinkViewModel"/> class.
		/// </summary>
		/// <param name="publishLink">The transmitting link.</param>
		/// <param name="subscribeLinks">The subscibing links. They must all have the same transport address and port number.</param>
		/// <param name="publisher">The transmitting device.</param>
		/// <param name="subscriber">The subscribing device.</param>
		public LogicalLinkViewModel(CyclicLinkViewModel publishLink, ObservableCollection<CyclicLinkViewModel> subscribeLinks, LinkableDeviceBase publisher, LinkableDeviceBase subscriber) : this()
		{
			PublishLink = publishLink;
			// The caller's collection is kept, not copied, so later changes to it show up in
			// SubscribeLinks and LinkMix.
			SubscribeLinks = subscribeLinks;
			Publisher = publisher;
			Subscribers = new ObservableCollection<LinkableDeviceBase> { subscriber };

			publisher.LogicalLinks.Add(this);
			subscriber.LogicalLinks.Add(this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LogicalLinkViewModel"/> class.
		/// </summary>
		/// <param name="publishLink">The transmitting link.</param>
		/// <param name="subscribeLinks">The subscribing link stubs. They must all have the same transport address and port number.</param>
		/// <param name="publisher">The publisher.</param>
		/// <param name="subscribers">The subscribing devices.</param>
		public LogicalLinkViewModel(CyclicLinkViewModel publishLink, ObservableCollection<CyclicLinkViewModel> subscribeLinks, LinkableDeviceBase publisher, IEnumerable<LinkableDeviceBase> subscribers) : this()
		{
			PublishLink = publishLink;
			SubscribeLinks = subscribeLinks;
			Publisher = publisher;
			// Copies the sequence once; each copied subscriber is then registered back to this
			// link.
			Subscribers = new ObservableCollection<LinkableDeviceBase>(subscribers);

			publisher.LogicalLinks.Add(this);
			foreach (var subscriber in Subscribers)
			{
				subscriber.LogicalLinks.Add(this);
			}
		}

		#endregion Construction

		#region General Data


		/// <summary>
		/// Gets the link id.
		/// </summary>
		/// <value>
		/// The link id.
		/// </value>
		public int LinkId
		{
			get { return PublishLink.LinkId; }
		}

		/// <summary>
		/// Gets a Boolean value indicating whether this instance is a broadcast link.
		/// </summary>
		/// <value>
		/// Is a broadcast link value.
		/// </value>
		public bool IsBroadcast
		{
			// True only when the publish address equals 255.255.255.255.
			get { return Equals(PublishLink.TransportAddress, IPAddress.Broadcast); }
		}

		/// <summary>
		/// Gets a Boolean value indicating whether this instance is a multicast link.
		/// </summary>
		/// <value>
		/// Is a multicast link value.
		/// </value>
		public bool IsMulticast
		{
			// Counts subscribing devices, not subscribe links, so one device with several stubs
			// still reads as not multicast.
			get { return Subscribers.Count > 1; }
		}

		#endregion General Data

		#region Selection Data

		/// <summary>
		/// Gets or sets a value indicating whether this instance is selected.
		/// </summary>
		/// <value>
		/// is selected value.
		/// </value>
		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				if (_isSelected == value) { return; }

				_isSelected = value;
				OnPropertyChanged("IsSelected");
			}
		}

		#endregion Selection Data

		#region Link Status Data

		/// <summary>
		/// Gets the link mix.
		/// </summary>
		/// <value>
		/// Sync, Async or Both depending upon which type of link(s) are defined by the subscribe links.
		/// </value>
		public LinkTypeMix LinkMix
		{
			// Returns Both as soon as sync and async stubs have both been seen, in either order; an
			// empty collection yields NonSynchronous. Example: [sync, async] and [async, sync] both
			// give Both.
			get
			{
				var mix = LinkTypeMix.NonSynchronous;
				var hasAsync = false;
				foreach (var linkStub in this.SubscribeLinks)
				{
					if (linkStub.IsSync)
					{
						if (hasAsync) { return LinkTypeMix.Both; }
						mix = LinkTypeMix.Synchronous;
					}
					else if (!linkStub.IsSync && mix == LinkTypeMix.Synchronous)
					{
						return LinkTypeMix.Both;
					}
					else
					{
						hasAsync = true;
					}
				}

				return mix;
			}
		}

		/// <summary>
		/// Gets the state of the overall link.
		/// </summary>
		/// <value>
		/// The overall link state.
		/// </value>
		public LogicalLinkState OverallState
		{
			get { return _overallState ; }
			private set
			{
				// Skips the notification when the state is unchanged, which avoids view refreshes
				// on every monitor tick.
				if (_overallState == value) { return; }

				_overallState = value;

				OnPropertyChanged("OverallState");
			}
		}

		#endregion Link Status Data

		#region Monitoring

		/// <summary>
		/// Gets the online information.
		/// </summary>
		/// <value>
		/// The online information.
		/// </value>
		public bool IsOnline
		{
			get { return _monitors != null && _monitors.Any(); }
		}

		/// <summary>
		/// Gets the monitors.
		/// </summary>
		/// <value>
		/// The monitors.
		/// </value>
		public IEnumerable<ILinkMonitor> Monitors
		{
			get { return _monitors; }
		}

		/// <summary>
		/// Enabling replaces both lists with new ones; handlers attached by an earlier call stay
		/// attached to the old monitors.
		/// </summary>
		internal void EnableMonitoring(bool monitoring)
		{
			if (monitoring)
			{
				_monitors = new List<ILinkMonitor>();
				_EasyModeLinkDevices = new List<Tuple<Guid, IDeviceMonitor>>();
				if (Publisher != null && Publisher.OnlineDevice != null)
				{
					// The publisher is watched in the Publishing direction and every subscriber in
					// the Subscribing direction, all keyed by the publish link's id.
					var pubMon = Publisher.OnlineDevice.GetLinkMonitor(PublishLink.LinkId, LinkDirection.Publish);
					pubMon.PropertyChanged += OnMonitorPropertyChanged;
					// Both the monitor and its State object feed OnMonitorPropertyChanged, because
					// state values arrive through State's own notifications.
					pubMon.State.PropertyChanged += OnMonitorPropertyChanged;
					_monitors.Add(pubMon);
					if (pubMon != null)
					{
						if(Publisher?.LinkableDevice?.IsEasyModeDevice == true)
						{
							_EasyModeLinkDevices.Add(new Tuple<Guid, IDeviceMonitor>(pubMon.MetaObject.ObjectGuid, Publisher.OnlineDevice));
						}	
					}
				}

				if (Subscribers != null)
				{
					foreach (LinkableDeviceBase subscriber in Subscribers)
					{
						if (subscriber.OnlineDevice != null)
						{
							var subMon = subscriber.OnlineDevice.GetLinkMonitor(PublishLink.LinkId, LinkDirection.Subscribe);
							subMon.PropertyChanged += OnMonitorPropertyChanged;
							subMon.State.PropertyChanged += OnMonitorPropertyChanged;							
							_monitors.Add(subMon);
							if (subscriber.LinkableDevice.IsEasyModeDevice)
							{
								_EasyModeLinkDevices.Add(new Tuple<Guid, IDeviceMonitor>(subMon.MetaObject.ObjectGuid, subscriber.OnlineDevice));
							}
						}
					}
				}

				// The state is recomputed only when at least one monitor was added; otherwise
				// OverallState keeps its previous value.
				if (IsOnline)
				{
					UpdateOverallState();
				}
				OnPropertyChanged("IsOnline");
			}
			else if (_monitors != null)
			{
				// Disabling only clears the list, so IsOnline becomes false; event handlers stay
				// attached to the monitors.
				_monitors.Clear();
				OnPropertyChanged("IsOnline");
			}
		}

		private void UpdateOverallState()
		{
			// Nothing is evaluated without an open primary project; Errors and OverallState keep
			// their last values.
			if (SystemInstances.Engine.Projects.PrimaryProject == null) { return; }

			// Starts at Ok and is worsened per monitor. Error cases assign directly; Warning cases
			// only raise Ok, so a later Warning never replaces an earlier Error.
			var newState = LogicalLinkState.Ok;
			this.Errors.Clear();

			bool overrun = false;
			foreach (var mon in _monitors)
			{
				// Monitors whose link has no parent link device are skipped and add nothing to
				// Errors.
				ILinkDevice dev = FrameworkObjectHelper.GetParentToRead<ILinkDevice>(mon.BaseLink);
				if (dev == null)
				{
					continue;
				}

				if (mon.Timeout)
				{
					newState = LogicalLinkState.Error;
					Errors.Add(String.Format("The device {0} can not be monitored as the requests are timing out.", dev.FullDevicePathName));
					// A timed-out monitor produces only the timeout message, and its state and
					// overrun checks are skipped.
					continue;
				}
				
				var devDesc = mon.BaseLink.LinkDirection == LinkDirection.Publish ? "publishing" : "subscribing";

				var linkState = mon.State.Value;
				switch (linkState)
				{
					case CyclicLinkState.NotInUse:
						newState = LogicalLinkState.Error;
						Errors.Add(String.Format("No {0} link configured on device {1}.", devDesc, dev.FullDevicePathName));
						break;
					case CyclicLinkState.Edit:
						if (newState == LogicalLinkState.Ok)
						{
							newState = LogicalLinkState.Warning;
						}
						Errors.Add(String.Format("The {0} link on {1} is in Edit Mode.", devDesc, dev.FullDevicePathName));
						break;
					case CyclicLinkState.Error:
						newState = LogicalLinkState.Error;
						Errors.Add(String.Format("The {0} link on {1} is in an Error state.", devDesc, dev.FullDevicePathName));
						break;
					case CyclicLinkState.Validating:
					case CyclicLinkState.RunningPreOp:
						// Negotiation and stream setup are transient, so they only raise Ok to
						// Warning and never lower a worse state.
						if (newState == LogicalLinkState.Ok)
						{
							newState = LogicalLinkState.Warning;
						}
						break;
					default: break;
				}
				// A sync link is healthy only while Exchanging, an async link only while Prepared;
				// any other state turns Ok into Warning.
				if (this.PublishLink.IsSync)
				{
					if (linkState != CyclicLinkState.RunningSyncOp && newState == LogicalLinkState.Ok)
					{
						newState = LogicalLinkState.Warning;
					}
				}
				else
				{
					if (linkState != CyclicLinkState.RunningOp && newState == LogicalLinkState.Ok)
					{
						newState = LogicalLinkState.Warning;
					}
				}

				// Overrun lifts Ok to Warning and adds a message for each device.
				if (mon.LinkProcessOverrun.Value)
				{
					if (newState == LogicalLinkState.Ok)
					{
						newState = LogicalLinkState.Warning;
					}

					Errors.Add(String.Format("{0} is in an overrun state.", dev.FullDevicePathName));
					overrun = true;
				}
			}

			// The network-overload advice is added once, after the loop, however many devices
			// overran.
			if(overrun)
			{
				Errors.Add("The network is overloaded and receiving devices cannot process the data in the requested period. Please review requested sample periods and consider sending data at a lower rate.");
			}

			this.OverallState = newState;
		}

		/// <summary>
		/// Called when the online information changes.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		private void OnMonitorPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only these property names trigger a full recompute; any other notification is
			// ignored.
			if (e.PropertyName == "Value" || e.PropertyName == "Status" || e.PropertyName == "CommsState" || e.PropertyName == "Timeout")
			{
				UpdateOverallState();
			}
		}


		#endregion Monitoring

		#region Grid Index

		/// <summary>
		/// Gets or sets the index.
		/// </summary>
		/// <value>
		/// The index.
		/// </value>
		public int Index
		{
			// Stored on the publish link itself, so every view model sharing that link sees the
			// same index.
			get { return PublishLink.SectionIndex; }
			set { PublishLink.SectionIndex = value; }
		}
		#endregion Grid Index
	}
}
