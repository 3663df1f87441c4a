/*
 * View model for one entry of the online monitoring panel. It is built either for a selected link
 * device or for a selected cyclic link identified by its link id. The constructor scans the link
 * manager's devices to find the selected device, or the publishing and subscribing devices of the
 * link, and attaches change handlers to their monitors. Sub-panels are filled afterwards by
 * PopulateLinkSubPanels or PopulateLinkRxDevices, which share one background worker that hands
 * each new link view model to the UI thread. Monitor events and LinkStates replacements drive
 * CheckComms, CheckLinkDownloaded and UpdateDeviceOrLinkStatus, which publish NoComms,
 * LinkDownloaded, OverallStatus and its brush. Release hands the monitors back, and Dispose tears
 * down the worker and the collection handlers.
 */
using FenveZa.ElreVia.Comms.Trips;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.ElreVia.Common.ViewModel;
using FenveZa.OfflineCyclicData.Converters;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Monitoring;
using FenveZa.OfflineCyclicData.Utils;
using FenveZa.OfflineCyclicData.ViewModel;
using FenveZa.OfflineCyclicData.ViewModel.Tooltips;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Media;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using System.Collections.Specialized;
namespace FenveZa.OfflineCyclicData.Tabs.Panels
{
	public class MonitoredLogicalLink:ViewModelBase, IDisposable
	{
		private bool _noComms;
		private Nullable<bool> _linkDownloaded;
		private bool _isSync;
		private string _deviceNameAndAddress;
		private OnlineMonitoringPanel _monitoringPanel;
		private ITripManager _tripManager;
		private bool _noAddress;
		private string _overallStatus;
		private SolidColorBrush _overallStatusBrush;
		/// <summary>
		/// One worker is shared by both populate methods. SetupBackgroundWorker recreates it and
		/// Dispose tears it down.
		/// </summary>
		private BackgroundWorker _subPanelWorker;
		public MonitoredLinkViewModel Transmitter
		{
			get;
			set;
		}
		/// <summary>
		/// True when the constructor matched a selected link device, false when a cyclic link was
		/// selected. The status, comms and download checks all branch on it.
		/// </summary>
		public bool DeviceOrLinkSelected
		{
			get;
			set;
		}
		/// <summary>
		/// Looks only at links whose comms are Ok but whose state is still Unknown. The transmitter
		/// counts as easy mode when the subscribing device's publishing link is easy mode. A
		/// receiving link counts when its device monitor reports easy-mode monitoring. Any such
		/// link that is not easy mode sets NonEasyModeLinkConfigError as a side effect of this
		/// getter, so both can be true. Three Unknown receivers with two in easy mode give true and
		/// a config error (3 - 2 = 1).
		/// </summary>
		public bool IsEasyModeLink
		{
			get
			{
				if (this.DeviceOrLinkSelected)
				{
					return false;
				}
				bool result = false;
				bool nonEasyModeLinkConfigError = false;
				if (this._monitoringPanel != null)
				{
					MonitoredLinkViewModel transmitter = this.Transmitter;
					bool transmitterCommsOk = transmitter != null && transmitter.Monitor?.CommsState == CommsState.Ok;
					if (transmitterCommsOk && this.Transmitter.Monitor.State.Value == CyclicLinkState.Unknown)
					{
						if (this._monitoringPanel.SubscribingDevice?.PublishingLink?.IsEasyMode ?? false)
						{
							result = true;
						}
						else
						{
							nonEasyModeLinkConfigError = true;
						}
					}
					IEnumerable<MonitoredLinkViewModel> notDownloadedRxLinks;
					// Where never returns null, so this block always runs; an empty match simply
					// counts zero.
					if ((notDownloadedRxLinks = this.ReceivingLinks.Where((MonitoredLinkViewModel l) => l != null && l.Monitor?.CommsState == CommsState.Ok && l.Monitor?.State.Value == CyclicLinkState.Unknown)) != null)
					{
						int easyModeMonitoringRxLinks = notDownloadedRxLinks.Count((MonitoredLinkViewModel l) => l.DeviceMonitor?.EasyModeMonitoringValues?.IsEasyModeMonitoring ?? false);
						if (easyModeMonitoringRxLinks > 0)
						{
							result = true;
						}
						if (notDownloadedRxLinks.Count<MonitoredLinkViewModel>() - easyModeMonitoringRxLinks > 0)
						{
							nonEasyModeLinkConfigError = true;
						}
					}
					this.NonEasyModeLinkConfigError = nonEasyModeLinkConfigError;
				}
				return result;
			}
		}
		public bool NonEasyModeLinkConfigError
		{
			get;
			set;
		}
		/// <summary>
		/// Reports false only when the transmitter's device is an ILinkDevice with Ethernet
		/// disabled. With no transmitter, no device monitor or another object type, it reports
		/// true.
		/// </summary>
		public bool RTEthernetEnabled
		{
			get
			{
				ILinkDevice linkDevice = this.Transmitter?.DeviceMonitor?.MetaObject.Object as ILinkDevice;
				if (linkDevice != null && !linkDevice.EthernetEnabled)
				{
					return false;
				}
				return true;
			}
		}
		public IDeviceMonitor Device
		{
			get;
			set;
		}
		/// <summary>
		/// Used only for a selected device. It returns the meta object of the device object found
		/// above the parent guid, and otherwise searches from the device's own meta object. It is
		/// null for a selected link or when there is no parent guid.
		/// </summary>
		public IMetaObject DeviceMetaObject
		{
			get
			{
				if (this.DeviceOrLinkSelected)
				{
					Guid? parentObjectGuid = this.Device?.MetaObject?.ParentObjectGuid;
					Guid parentGuid = parentObjectGuid.GetValueOrDefault();
					if (parentObjectGuid != null)
					{
						IDeviceObject parentDevice;
						if ((parentDevice = ProjectHelper.FindObjectAbove<IDeviceObject>(parentGuid)) != null)
						{
							return parentDevice.MetaObject;
						}
						return ProjectHelper.FindObjectAbove<IDeviceObject>(this.Device.MetaObject)?.MetaObject;
					}
				}
				return null;
			}
		}
		public ITripManager TripManager
		{
			get
			{
				return this._tripManager;
			}
			// Skips a repeat of the same non-null manager; no change notification is raised either
			// way.
			set
			{
				if (this._tripManager != null && this._tripManager == value)
				{
					return;
				}
				this._tripManager = value;
			}
		}
		public List<MonitoredLinkViewModel> ReceivingLinks
		{
			get;
			set;
		}
		public ObservableCollection<Tuple<int, LinkStateHelper.E_STATE, MonitoredLinkType, bool>> LinkStates
		{
			get;
			set;
		}
		public ObservableCollection<OnlineLinkSubPanelHeader> SubPanelHeaders
		{
			get;
			private set;
		}
		public ObservableCollection<OnlineLinkSubPanel> SubPanels
		{
			get;
			private set;
		}
		public bool NoComms
		{
			get
			{
				return this._noComms;
			}
			private set
			{
				if (this._noComms == value)
				{
					return;
				}
				this._noComms = value;
				base.OnPropertyChanged("NoComms");
			}
		}
		public Nullable<bool> LinkDownloaded
		{
			get
			{
				return this._linkDownloaded;
			}
			private set
			{
				Nullable<bool> linkDownloaded = this._linkDownloaded;
				// Compares both HasValue and the value, so going from null to false counts as a
				// change.
				if (linkDownloaded.GetValueOrDefault() == value.GetValueOrDefault() && linkDownloaded.HasValue == value.HasValue)
				{
					return;
				}
				this._linkDownloaded = value;
				base.OnPropertyChanged("LinkDownloaded");
				// IsEasyModeLink is raised before NonEasyModeLinkConfigError because reading
				// IsEasyModeLink recomputes that flag before it is announced.
				base.OnPropertyChanged("IsEasyModeLink");
				base.OnPropertyChanged("NonEasyModeLinkConfigError");
			}
		}
		public bool IsSync
		{
			get
			{
				return this._isSync;
			}
			private set
			{
				if (this._isSync == value)
				{
					return;
				}
				this._isSync = value;
				base.OnPropertyChanged("IsSync");
			}
		}
		public string DeviceNameAndAddress
		{
			get
			{
				return this._deviceNameAndAddress;
			}
			private set
			{
				if (this._deviceNameAndAddress == value)
				{
					return;
				}
				this._deviceNameAndAddress = value;
				base.OnPropertyChanged("DeviceNameAndAddress");
			}
		}
		public bool NoAddress
		{
			get
			{
				return this._noAddress;
			}
			set
			{
				if (this._noAddress == value)
				{
					return;
				}
				this._noAddress = value;
				base.OnPropertyChanged("NoAddress");
			}
		}
		public string OverallStatus
		{
			get
			{
				return this._overallStatus;
			}
			set
			{
				if (this._overallStatus == value)
				{
					return;
				}
				this._overallStatus = value;
				base.OnPropertyChanged("OverallStatus");
			}
		}
		public SolidColorBrush OverallStatusBrush
		{
			get
			{
				return this._overallStatusBrush;
			}
			set
			{
				if (this._overallStatusBrush == value)
				{
					return;
				}
				this._overallStatusBrush = value;
				base.OnPropertyChanged("OverallStatusBrush");
			}
		}
		public bool ConverterVisibilityInverter
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// Set by the constructor only for a matched device with a nonzero link id.
		/// PopulateLinkSubPanels does nothing while it is null.
		/// </summary>
		public ILinkDevice SelectedDevice
		{
			get;
			private set;
		}
		public List<ILinkDevice> LinkRxDevices
		{
			get;
			private set;
		}
		/// <summary>
		/// Queues the selected device as a one-element argument, which DoWork recognises by an
		/// ILinkDevice in slot 0. Both populate methods share one BackgroundWorker, and its
		/// RunWorkerAsync throws InvalidOperationException while a previous run is still busy.
		/// </summary>
		public void PopulateLinkSubPanels()
		{
			if (this.SelectedDevice != null)
			{
				this._subPanelWorker.RunWorkerAsync(new object[]
				{
					this.SelectedDevice
				});
			}
		}
		/// <summary>
		/// Queues the receiver devices, link id and network as a three-element argument, which
		/// DoWork unpacks in that order. Nothing happens when no receiver was collected.
		/// </summary>
		public void PopulateLinkRxDevices(int linkId, NetworkViewModel network)
		{
			if (this.LinkRxDevices != null && this.LinkRxDevices.Count<ILinkDevice>() > 0)
			{
				this._subPanelWorker.RunWorkerAsync(new object[]
				{
					this.LinkRxDevices,
					linkId,
					network
				});
			}
		}
		/// <summary>
		/// With a null monitoring panel nothing is set up: the collections, the worker and
		/// ReceivingLinks stay null. The guards in both populate methods then see null and do
		/// nothing.
		/// </summary>
		public MonitoredLogicalLink(NetworkViewModel network, int linkId, OnlineMonitoringPanel monitoringPanel, object selectedItem)
		{
			if (monitoringPanel != null)
			{
				this.SelectedDevice = null;
				this.LinkRxDevices = new List<ILinkDevice>();
				this._monitoringPanel = monitoringPanel;
				this.SetupBackgroundWorker();
				this.SetupCollections();
				// SetupCollections has to run first because it creates SubPanelHeaders. The header
				// is told whether the selection was a device.
				this.SubPanelHeaders.Add(new OnlineLinkSubPanelHeader(selectedItem is LinkDeviceViewModel));
				this.ReceivingLinks = new List<MonitoredLinkViewModel>();
				// A matched device ends the whole scan. A selected link keeps scanning so that
				// every device taking part in the link is visited.
				using (IEnumerator<ILinkDevice> enumerator = CyclicSysInstances.LinkManager.GetReadOnlyLinkDevices().GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						ILinkDevice udt = enumerator.Current;
						LinkDeviceViewModel linkDeviceViewModel = selectedItem as LinkDeviceViewModel;
						if (linkDeviceViewModel != null && linkDeviceViewModel.MetaObject.ObjectGuid == udt.MetaObject.ObjectGuid)
						{
							this.DeviceOrLinkSelected = true;
							// A device whose real-time address is IPAddress.Any is flagged and
							// gets no monitor.
							if (object.Equals(udt.RtInterfaceAddress, IPAddress.Any))
							{
								this.NoAddress = true;
								break;
							}
							// With a nonzero link id and no links, the device is left without a
							// monitor. With link id 0 it gets a monitor and the no-links status
							// whether or not it has links.
							if (CyclicLinkHelper.GetLinks(udt).FirstOrDefault<ICyclicLink>() == null && linkId != 0)
							{
								break;
							}
							this.NoAddress = false;
							// The device monitor's Operational flag is watched, so comms and
							// download state are rechecked when it changes.
							this.Device = network.GetMonitor<IDeviceMonitor>(udt.MetaObject);
							this.SetDeviceTripManager(network);
							this.DeviceNameAndAddress = string.Format("{0} ({1})", udt.FullDevicePathName, udt.RtInterfaceAddress);
							((INotifyPropertyChanged)this.Device.Operational).PropertyChanged += new PropertyChangedEventHandler(this.OnLinkPropertyChanged);
							if (linkId == 0)
							{
								this.SetNoLinksStatus();
								break;
							}
							// Only a device with a nonzero link id is kept for
							// PopulateLinkSubPanels.
							this.SelectedDevice = udt;
							break;
						}
						else
						{
							if (selectedItem is CyclicLinkViewModel)
							{
								this.DeviceOrLinkSelected = false;
								// Links being removed are ignored. The breaks below leave only
								// this inner loop, so the outer scan goes on to the next device.
								foreach (ICyclicLink current in CyclicLinkHelper.GetLinks(udt).Where((ICyclicLink l) => !l.IsRemoving))
								{
									if (current.LinkId == linkId)
									{
										IDeviceMonitor deviceMonitor = network.GetMonitor<IDeviceMonitor>(udt.MetaObject);
										if (current.LinkDirection == LinkDirection.Publish)
										{
											if (object.Equals(udt.RtInterfaceAddress, IPAddress.Any))
											{
												this.NoAddress = true;
												break;
											}
											this.NoAddress = false;
											// The publisher becomes the Transmitter and its State
											// is watched. Its sub-panel is inserted at index 0 so
											// it stays first.
											this.Transmitter = new MonitoredLinkViewModel(deviceMonitor?.GetLinkMonitor(linkId, LinkDirection.Publish), deviceMonitor);
											((INotifyPropertyChanged)this.Transmitter.Monitor.State).PropertyChanged += new PropertyChangedEventHandler(this.OnLinkPropertyChanged);
											this.IsSync = (current.LinkType == FenveZa.OfflineCyclicData.Links.LinkType.Synchronous);
											this.SubPanels.Insert(0, new OnlineLinkSubPanel(this.Transmitter, true, false, this.LinkStates));
											break;
										}
										else
										{
											// Subscribers are only collected here;
											// PopulateLinkRxDevices later builds their monitors
											// and sub-panels.
											this.LinkRxDevices.Add(udt);
											break;
										}
									}
								}
							}
						}
					}
				}
				// The initial state is computed once the scan ends. Download state is evaluated
				// only when comms are up.
				if (this.CheckComms())
				{
					this.CheckLinkDownloaded();
				}
			}
		}
		/// <summary>
		/// Shared handler for Operational, transmitter State and receiver monitor events. Timeout
		/// or CommsState changes recheck comms. Value or Status changes recheck download state, but
		/// only while comms are up.
		/// </summary>
		private void OnLinkPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Timeout" || e.PropertyName == "CommsState")
			{
				this.CheckComms();
			}
			if (!this.NoComms && (e.PropertyName == "Value" || e.PropertyName == "Status"))
			{
				this.CheckLinkDownloaded();
			}
		}
		/// <summary>
		/// Only Replace recomputes the consolidated status. Adds, removes and the Reset raised by
		/// Clear leave the status unchanged.
		/// </summary>
		private void LinkStates_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Replace)
			{
				this.UpdateDeviceOrLinkStatus();
			}
		}
		/// <summary>
		/// Re-raises the collection change as a property change so that anything watching the
		/// property refreshes.
		/// </summary>
		private void SubPanelHeaders_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			base.OnPropertyChanged("SubPanelHeaders");
		}
		private void SubPanels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			base.OnPropertyChanged("SubPanels");
		}
		/// <summary>
		/// Runs on a worker thread, and the argument form chooses the mode. A single device gets
		/// view models for all its links, published and subscribed, through Device. A device list
		/// with a link id and network gets one subscriber view model per device that has a monitor
		/// for that link. Collection changes and handler wiring go through the dispatcher so they
		/// happen on the UI thread.
		/// </summary>
		private void SubPanelWorker_PopulateSubPanels(object sender, DoWorkEventArgs e)
		{
			object[] array = e.Argument as object[];
			if (array != null)
			{
				ILinkDevice linkDevice = array[0] as ILinkDevice;
				if (linkDevice != null)
				{
					foreach (ICyclicLink current in CyclicLinkHelper.GetLinks(linkDevice))
					{
						if (current.LinkDirection == LinkDirection.Publish)
						{
							ILinkMonitor linkMonitor = this.Device?.GetLinkMonitor(current.LinkId, LinkDirection.Publish);
							if (linkMonitor != null)
							{
								// Published links of a selected device also go into
								// ReceivingLinks, so CheckComms and the status logic include them.
								// This branch attaches no handler to their monitors.
								MonitoredLinkViewModel txLinkVm = new MonitoredLinkViewModel(linkMonitor, this.Device);
								Application.Current.Dispatcher.Invoke(delegate
								{
									this.ReceivingLinks.Add(txLinkVm);
									this.SubPanels.Add(new OnlineLinkSubPanel(txLinkVm, true, true, this.LinkStates));
								});
							}
						}
						else
						{
							// Subscribed links also get OnLinkPropertyChanged attached to their
							// monitor.
							ILinkMonitor lm = this.Device?.GetLinkMonitor(current.LinkId, LinkDirection.Subscribe);
							if (lm != null)
							{
								MonitoredLinkViewModel rxLinkVm = new MonitoredLinkViewModel(lm, this.Device);
								Application.Current.Dispatcher.Invoke(delegate
								{
									((INotifyPropertyChanged)lm).PropertyChanged += new PropertyChangedEventHandler(this.OnLinkPropertyChanged);
									this.ReceivingLinks.Add(rxLinkVm);
									this.SubPanels.Add(new OnlineLinkSubPanel(rxLinkVm, false, true, this.LinkStates));
								});
							}
						}
					}
				}
				else
				{
					IEnumerable<ILinkDevice> enumerable = array[0] as IEnumerable<ILinkDevice>;
					if (enumerable != null)
					{
						object obj = array[1];
						// Type checks guard each slot, so a malformed argument adds no sub-panels.
						if (obj is int)
						{
							int linkId = (int)obj;
							NetworkViewModel networkVm = array[2] as NetworkViewModel;
							if (networkVm != null)
							{
								foreach (ILinkDevice receiverDevice in enumerable)
								{
									IDeviceMonitor deviceMonitor = networkVm.GetMonitor<IDeviceMonitor>(receiverDevice.MetaObject);
									ILinkMonitor sMonitor = deviceMonitor?.GetLinkMonitor(linkId, LinkDirection.Subscribe);
									// Receiver devices with no monitor for this link are skipped.
									if (sMonitor != null)
									{
										MonitoredLinkViewModel receiver = new MonitoredLinkViewModel(sMonitor, deviceMonitor);
										Application.Current.Dispatcher.Invoke(delegate
										{
											((INotifyPropertyChanged)sMonitor).PropertyChanged += new PropertyChangedEventHandler(this.OnLinkPropertyChanged);
											this.ReceivingLinks.Add(receiver);
											this.SubPanels.Add(new OnlineLinkSubPanel(receiver, false, false, this.LinkStates));
										});
									}
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Rechecks comms and download state once the worker has added its link view models.
		/// </summary>
		private void _subPanelWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (this.CheckComms())
			{
				this.CheckLinkDownloaded();
			}
		}
		/// <summary>
		/// Any earlier worker is unhooked and disposed before it is replaced, so its handlers are
		/// detached from this object.
		/// </summary>
		private void SetupBackgroundWorker()
		{
			if (this._subPanelWorker != null)
			{
				this._subPanelWorker.DoWork -= new DoWorkEventHandler(this.SubPanelWorker_PopulateSubPanels);
				this._subPanelWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(this._subPanelWorker_RunWorkerCompleted);
				this._subPanelWorker.Dispose();
			}
			this._subPanelWorker = new BackgroundWorker();
			this._subPanelWorker.WorkerSupportsCancellation = true;
			this._subPanelWorker.DoWork += new DoWorkEventHandler(this.SubPanelWorker_PopulateSubPanels);
			this._subPanelWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this._subPanelWorker_RunWorkerCompleted);
		}
		/// <summary>
		/// LinkStates is always recreated with its handler. The sub-panel collections are cleared
		/// and unhooked first if they already exist.
		/// </summary>
		private void SetupCollections()
		{
			this.LinkStates = new ObservableCollection<Tuple<int, LinkStateHelper.E_STATE, MonitoredLinkType, bool>>();
			this.LinkStates.CollectionChanged += new NotifyCollectionChangedEventHandler(this.LinkStates_CollectionChanged);
			if (this.SubPanelHeaders != null)
			{
				this.SubPanelHeaders.Clear();
				this.SubPanelHeaders.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.SubPanelHeaders_CollectionChanged);
			}
			this.SubPanelHeaders = new ObservableCollection<OnlineLinkSubPanelHeader>();
			this.SubPanelHeaders.CollectionChanged += new NotifyCollectionChangedEventHandler(this.SubPanelHeaders_CollectionChanged);
			if (this.SubPanels != null)
			{
				this.SubPanels.Clear();
				this.SubPanels.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.SubPanels_CollectionChanged);
			}
			this.SubPanels = new ObservableCollection<OnlineLinkSubPanel>();
			this.SubPanels.CollectionChanged += new NotifyCollectionChangedEventHandler(this.SubPanels_CollectionChanged);
		}
		/// <summary>
		/// Skipped entirely while NoComms is set, which leaves the last status in place. It builds
		/// the inputs for LinkStateHelper.DetermineConsolidatedStatus. Any exception falls back to
		/// UNKNOWN with the NoStatus brush.
		/// </summary>
		private void UpdateDeviceOrLinkStatus()
		{
			if (this.CheckComms())
			{
				C_STATUS status;
				try
				{
					// If a needed device monitor is missing, the status is built with
					// configuration ok and operational false. Instead of error counts, it passes 0
					// or 1 flags for a missing transmit monitor and for missing receive monitors.
					if ((!this.DeviceOrLinkSelected && this.Transmitter?.DeviceMonitor == null) || this.ReceivingLinks.Any((MonitoredLinkViewModel l) => l?.DeviceMonitor == null))
					{
						bool txDeviceMonitorUnknown = this.Transmitter?.DeviceMonitor == null;
						bool rxDeviceMonitorsUnknown = this.ReceivingLinks.Any((MonitoredLinkViewModel l) => l?.DeviceMonitor == null);
						status = LinkStateHelper.DetermineConsolidatedStatus(true, new bool?(false), new int?(txDeviceMonitorUnknown ? 1 : 0), null, new int?(rxDeviceMonitorsUnknown ? 1 : 0), null);
					}
					else
					{
						bool deviceConfigurationOk;
						// Configuration is ok only if every involved party reports it. For a link
						// that means the transmitter and all receivers. For a device it means the
						// device and the fourth item of every LinkStates entry.
						if (!this.DeviceOrLinkSelected )
						{
							if (this.Transmitter.DeviceMonitor.ConfigurationOk.Value)
							{
								deviceConfigurationOk = this.ReceivingLinks.All((MonitoredLinkViewModel l) => l.DeviceMonitor.ConfigurationOk.Value);
							}
							else
							{
								deviceConfigurationOk = false;
							}
						}
						else
						{
							if (this.Device.ConfigurationOk.Value)
							{
								deviceConfigurationOk = this.LinkStates.All((Tuple<int, LinkStateHelper.E_STATE, MonitoredLinkType, bool> l) => l.Item4);
							}
							else
							{
								deviceConfigurationOk = false;
							}
						}
						bool? deviceOperational = null;
						int? linkTxInError = null;
						int? linkTxWarn = null;
						int? linkRxInError = null;
						int? linkRxWarn = null;
						// Operational state and link counts are passed only when configuration is
						// ok; otherwise they stay null.
						if (deviceConfigurationOk)
						{
							// Determine device operational.
							deviceOperational = this.DeviceOrLinkSelected ? new bool?(this.Device.Operational.Value) : new bool?(this.Transmitter.DeviceMonitor.Operational.Value && this.ReceivingLinks.All((MonitoredLinkViewModel l) => l.DeviceMonitor.Operational.Value));

							// Determine link data problems.
							linkTxInError = new int?(this.LinkStates.Count((Tuple<int, LinkStateHelper.E_STATE, MonitoredLinkType, bool> l) => l.Item3 == MonitoredLinkType.TX && l.Item2 == LinkStateHelper.E_STATE.ERROR));
							linkRxInError = new int?(this.LinkStates.Count((Tuple<int, LinkStateHelper.E_STATE, MonitoredLinkType, bool> l) => l.Item3 == MonitoredLinkType.RX && l.Item2 == LinkStateHelper.E_STATE.ERROR));
							// Warnings (IN_PROGRESS) are counted only when there are no errors.
							// For example, one TX ERROR and two RX IN_PROGRESS entries give tx
							// errors 1, rx errors 0 and null warning counts.
							if (linkTxInError == 0 && linkRxInError == 0)
							{
								linkTxWarn = new int?(this.LinkStates.Count((Tuple<int, LinkStateHelper.E_STATE, MonitoredLinkType, bool> l) => l.Item3 == MonitoredLinkType.TX && l.Item2 == LinkStateHelper.E_STATE.IN_PROGRESS));
								linkRxWarn = new int?(this.LinkStates.Count((Tuple<int, LinkStateHelper.E_STATE, MonitoredLinkType, bool> l) => l.Item3 == MonitoredLinkType.RX && l.Item2 == LinkStateHelper.E_STATE.IN_PROGRESS));
							}
						}
						status = LinkStateHelper.DetermineConsolidatedStatus(deviceConfigurationOk, deviceOperational, linkTxInError, linkTxWarn, linkRxInError, linkRxWarn);
					}
				}
				catch
				{
					status.C_Status = ConsolidatedStatus.UNKNOWN;
					status.C_StatusBrush = BrushUtil.GetFromResources(IndicatorLevel.NoStatus, false);
				}
				this.OverallStatus = EnumDescriptionConverter.GetEnumDescription(status.C_Status);
				this.OverallStatusBrush = status.C_StatusBrush;
			}
		}
		/// <summary>
		/// Used for a selected device with link id 0. It sets the text and brush directly, without
		/// DetermineConsolidatedStatus.
		/// </summary>
		private void SetNoLinksStatus()
		{
			this.OverallStatus = EnumDescriptionConverter.GetEnumDescription(ConsolidatedStatus.NO_LINKS);
			this.OverallStatusBrush = BrushUtil.GetFromResources(IndicatorLevel.NoStatus, false);
		}
		/// <summary>
		/// A selected device always counts as downloaded. For a link, any transmitter or receiver
		/// whose comms are Ok but whose state is Unknown means not downloaded. Links without comms
		/// do not count against it. Once this has run, the value is only ever true or false.
		/// </summary>
		private void CheckLinkDownloaded()
		{
			if (this.DeviceOrLinkSelected)
			{
				this.LinkDownloaded = new Nullable<bool>(true);
				return;
			}
			// Reset Link Downloaded state if set.
			if (this.ReceivingLinks.Any((MonitoredLinkViewModel l) => l.Monitor.CommsState == CommsState.Ok && l.Monitor.State.Value == CyclicLinkState.Unknown) || 
				(this.Transmitter != null && this.Transmitter.Monitor.CommsState == CommsState.Ok && this.Transmitter.Monitor.State.Value == CyclicLinkState.Unknown))
			{
				this.LinkDownloaded = new Nullable<bool>(false);
				return;
			}
			this.LinkDownloaded = new Nullable<bool>(true);
		}
		/// <summary>
		/// NoComms needs every receiving link timed out and the device side timed out. The device
		/// side comes from the transmitter's monitor for a link, or from Device otherwise. All on
		/// an empty list is true, so with no receivers NoComms follows the device side alone. With
		/// neither a transmitter nor a device it is false. Example: transmitter timed out and one
		/// of two receivers still answering gives NoComms false.
		/// </summary>
		private bool CheckComms()
		{
			bool deviceTimedOut = false;
			if (this.Transmitter != null)
			{
				deviceTimedOut = this.Transmitter.Monitor.Timeout;
			}
			else if (this.Device != null)
			{
				deviceTimedOut = this.Device.Timeout;
			}

			this.NoComms = this.ReceivingLinks.All((MonitoredLinkViewModel l) => l.Monitor.Timeout) && deviceTimedOut;
			return !this.NoComms;
		}
		/// <summary>
		/// Walks up at most two device levels. The trip manager comes from the device two levels up
		/// when there is one, otherwise from the device directly above. With nothing above,
		/// TripManager is left unchanged.
		/// </summary>
		private void SetDeviceTripManager(NetworkViewModel network)
		{
			if (this.Device != null)
			{
				// Attempt to find whether the device is within a sub-project.
				// Finding if there is a device object above the device object.
				IDeviceObject deviceWithinProject = ProjectHelper.FindObjectAbove<IDeviceObject>(this.Device.MetaObject.ObjectGuid);
				if (deviceWithinProject != null)
				{
					ITripManager tripManager;
					IDeviceObject mainDevice;
					if ((mainDevice = ProjectHelper.FindObjectAbove<IDeviceObject>(deviceWithinProject)) != null)
					{
						tripManager = network.GetMonitor<ITripManager>(mainDevice.MetaObject);
					}
					else
					{ 
						tripManager = network.GetMonitor<ITripManager>(deviceWithinProject.MetaObject);
					}

					this.TripManager = tripManager;
				}
			}
		}
		/// <summary>
		/// Hands the monitors back to the monitor manager. Event handlers on them are detached
		/// here first.
		/// </summary>
		internal void Release()
		{
			if (this.Device != null)
			{
				((INotifyPropertyChanged)this.Device.Operational).PropertyChanged -= new PropertyChangedEventHandler(this.OnLinkPropertyChanged);
			}
			if (this.Transmitter?.Monitor != null)
			{
				((INotifyPropertyChanged)this.Transmitter.Monitor.State).PropertyChanged -= new PropertyChangedEventHandler(this.OnLinkPropertyChanged);
			}
			if (this.Transmitter?.Monitor?.MetaObject != null)
			{
				// Transmitter becomes null and ReceivingLinks is cleared below, so later calls to
				// CheckComms fall back to Device.
				CyclicSysInstances.MonitorManager.ReleaseMonitor<MonitoredLinkViewModel>(this.Transmitter.Monitor.MetaObject, this.Transmitter);
				this.Transmitter = null;
			}
			// Receiver monitors are unhooked after a type test. Only those with a meta object are
			// handed back.
			foreach (MonitoredLinkViewModel receiveLink in this.ReceivingLinks)
			{
				INotifyPropertyChanged rxMonitor = receiveLink.Monitor as INotifyPropertyChanged;
				if (rxMonitor != null)
				{
					rxMonitor.PropertyChanged -= new PropertyChangedEventHandler(this.OnLinkPropertyChanged);
				}
				if (receiveLink.Monitor?.MetaObject != null)
				{
					CyclicSysInstances.MonitorManager.ReleaseMonitor<MonitoredLinkViewModel>(receiveLink.Monitor.MetaObject, receiveLink);
				}
			}
			this.ReceivingLinks.Clear();
		}
		/// <summary>
		/// Forwards a refresh to the transmitter and to each receiving link; Device itself is not
		/// refreshed here.
		/// </summary>
		public void Refresh()
		{
			this.Transmitter?.Refresh();
			foreach (MonitoredLinkViewModel receiveLink in this.ReceivingLinks)
			{
				receiveLink.Refresh();
			}
		}
		/// <summary>
		/// Stops and unhooks the worker, then empties and unhooks the collections. Monitors are
		/// handed back by Release, not here. CancelAsync only requests cancellation, and the worker
		/// is disposed in finally even if unhooking throws.
		/// </summary>
		public void Dispose()
		{
			if (this._subPanelWorker != null)
			{
				try
				{
					if (this._subPanelWorker.IsBusy)
					{
						this._subPanelWorker.CancelAsync();
					}
					this._subPanelWorker.DoWork -= new DoWorkEventHandler(this.SubPanelWorker_PopulateSubPanels);
					this._subPanelWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(this._subPanelWorker_RunWorkerCompleted);
				}
				finally
				{
					this._subPanelWorker.Dispose();
				}
			}
			// Clearing happens before unhooking, so SubPanels and SubPanelHeaders still raise
			// their property change. Clearing LinkStates raises a Reset, which the Replace-only
			// handler ignores.
			this.SubPanelHeaders?.Clear();
			this.SubPanels?.Clear();
			this.LinkStates?.Clear();
			if (this.LinkStates != null)
			{
				this.LinkStates.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.LinkStates_CollectionChanged);
			}
			if (this.SubPanelHeaders != null)
			{
				this.SubPanelHeaders.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.SubPanelHeaders_CollectionChanged);
			}
			if (this.SubPanels != null)
			{
				this.SubPanels.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.SubPanels_CollectionChanged);
			}
		}
	}
}
