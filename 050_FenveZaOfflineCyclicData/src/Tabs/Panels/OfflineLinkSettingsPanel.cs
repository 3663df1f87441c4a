using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using FenveZa.OfflineCyclicData.Addresses;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links.Handlers;
using FenveZa.OfflineCyclicData.Tabs.Sections;
using FenveZa.OfflineCyclicData.Editors.WinformsHost;
using FenveZa.OfflineCyclicData.Utils;
using FenveZa.OfflineCyclicData.ViewModel;
using FenveZa.OfflineCyclicData.Windows;
using FenveZa.MachineControlStudio.Common.Helpers;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;
using FenveZa.UICommon.WPFCustomControls;

namespace FenveZa.OfflineCyclicData.Tabs.Panels
{
    /// <summary>
    /// Interaction logic for OfflineLinkSettingsPanel.xaml
    /// </summary>
    public partial class OfflineLinkSettingsPanel : NetworkLinkTabItem
    {
        #region Fields

        private uint _timeout;
        private TimeoutAction _timeoutAction;
        private HandlersHelper.EventType _timeoutEvent;
        private LateDataAction _latedataAction;
        private HandlersHelper.EventType _latedataEvent;

        /// <summary>
        /// True only while ReadLinkConfiguration copies values from the model.
        /// </summary>
        private bool _rebuilding;
        private long _minSamplePeriod;
        private long _maxSamplePeriod;
        private string _noLinkSet;
        private bool _timeoutActionChangeEnabled;

        #endregion


        #region Properties

        private static IMulticastAddressPool Pool => CyclicSysInstances.MulticastAddressPool;

        /// <summary>
        /// Gets or sets the timeout.
        /// </summary>
        /// <value>
        /// The timeout.
        /// </value>
        public uint Timeout {
			get {
				return _timeout;
			}
			set {
				// An unchanged value returns early, so devices are not rewritten and no
				// notification is raised.
				if (_timeout == value) {
					return;
				}

				_timeout = value;

                //Set timeout for each device
				if (!_rebuilding && SubscribingDevice != null) {
					foreach (SubscribingDevice device in SubscribingDevice.Devices) {
						if (device.IsSubscribingToActiveLink && device.SubscribingLink != null) {
							// Raises the shared value to this device's minimum, so every
							// device gets at least this value.
							if (_timeout < device.SubscribingLink.MinTimeout) {
								//Keep timeout over minimum

								_timeout = device.SubscribingLink.MinTimeout;
							}
						}
					}

					foreach (SubscribingDevice device in SubscribingDevice.Devices) {
						if (device.IsSubscribingToActiveLink && device.SubscribingLink != null) {
                            device.SubscribingLink.TimeoutHandler.Timeout = _timeout;
						}
					}
				}

				// Raised after any clamping, so bindings show the clamped value rather than the
				// one requested.
				OnPropertyChanged("Timeout");
			}
		}


        /// <summary>
        /// Gets or sets the timeout action.
        /// </summary>
        /// <value>
        /// The timeout action.
        /// </value>
        public TimeoutAction TimeoutAction {
			get {
				return _timeoutAction;
			}
			set {
				if (_timeoutAction == value) {
					return;
				}

				_timeoutAction = value;

                //Set action for each device
				if (!_rebuilding && SubscribingDevice != null) {
					foreach (SubscribingDevice device in SubscribingDevice.Devices) {
						if (device.IsSubscribingToActiveLink && device.SubscribingLink != null) {
							device.SubscribingLink.TimeoutHandler.Action = _timeoutAction;
						}
					}
				}

				OnPropertyChanged("TimeoutAction");
			}
		}


        /// <summary>
        /// To which task should the event be sent if a timeout occurs
        /// </summary>
        public HandlersHelper.EventType TimeoutEvent {
			get {
				return _timeoutEvent;
			}
			set {
				if (_timeoutEvent == value) {
					return;
				}

				_timeoutEvent = value;

                //Set event for each device
				if (!_rebuilding && SubscribingDevice != null) {
					foreach (SubscribingDevice device in SubscribingDevice.Devices) {
						if (device.IsSubscribingToActiveLink && device.SubscribingLink != null) {
							device.SubscribingLink.TimeoutHandler.EventTask.EventType = _timeoutEvent;
						}
					}
				}

				OnPropertyChanged("TimeoutEvent");
			}
		}


        /// <summary>
        /// Gets or sets the action taken when late data is received.
        /// </summary>
        /// <value>
        /// The action.
        /// </value>
        public LateDataAction LatedataAction {
			get {
				return _latedataAction;
			}
			set {
				if (_latedataAction == value) {
					return;
				}

				_latedataAction = value;

                //Set action for each device
				if (!_rebuilding && SubscribingDevice != null) {
					foreach (SubscribingDevice device in SubscribingDevice.Devices) {
						if (device.IsSubscribingToActiveLink && device.SubscribingLink != null) {
							device.SubscribingLink.LateDataHandler.Action = _latedataAction;
						}
					}
				}

				OnPropertyChanged("LatedataAction");
			}
		}


        /// <summary>
        /// Gets a value indicating whether the link has a subscriber that  supports event raising.
        /// This is important for the enabling of the timeout and late data action
        /// input boxes.
        /// </summary>
        public bool AnySubscriberSupportEvents {
            // Counts only active subscribers that have a subscribing link.
            get { 
                if (SubscribingDevice != null) {
                    foreach (SubscribingDevice device in SubscribingDevice.Devices)  {
                        if (device.IsSubscribingToActiveLink && device.SubscribingLink != null) {
                            if(device.Device.Capabilities.SupportsEventRaising) { 
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }


        /// <summary>
        /// To which task should the event be sent if late data arrives
        /// </summary>
        public HandlersHelper.EventType LatedataEvent {
			get {
				return _latedataEvent;
			}
			set {
				if (_latedataEvent == value) {
					return;
				}

				_latedataEvent = value;

                //Set event for each device
				if (!_rebuilding && SubscribingDevice != null) {
					foreach (SubscribingDevice device in SubscribingDevice.Devices) {
						if (device.IsSubscribingToActiveLink && device.SubscribingLink != null) {
							device.SubscribingLink.LateDataHandler.EventTask.EventType = _latedataEvent;
						}
					}
				}

				OnPropertyChanged("LatedataEvent");
			}
		}


        /// <summary>
        /// Set only by ReadLinkConfiguration, as the range accepted by every active subscriber.
        /// </summary>
        public long MinSamplePeriod {
			get {
				return _minSamplePeriod;
			}
			set {
				if (_minSamplePeriod == value) {
					return;
				}

				_minSamplePeriod = value;

				OnPropertyChanged("MinSamplePeriod");
			}
		}


        public long MaxSamplePeriod {
			get {
				return _maxSamplePeriod;
			}
			set {
				if (_maxSamplePeriod == value) {
					return;
				}

				_maxSamplePeriod = value;

				OnPropertyChanged("MaxSamplePeriod");
			}
		}


        /// <summary>
        /// An empty string hides the red warning text bound to this property.
        /// </summary>
        public string NoLinkSet {
            get => _noLinkSet;
			set {
				if (_noLinkSet == value) {
					return;
				}

				_noLinkSet = value;

				OnPropertyChanged("NoLinkSet");
			}
		}


        /// <summary>
        /// Bound to IsEnabled of the timeout action combo box. It is false only for couplers.
        /// </summary>
        public bool TimeoutActionChangeEnabled {
            get => _timeoutActionChangeEnabled;
			set {
                if (_timeoutActionChangeEnabled == value) {
					return;
				}

				_timeoutActionChangeEnabled = value;

				OnPropertyChanged("TimeoutActionChangeEnabled");
			}
		}


        #endregion

        #region Constructor

        public OfflineLinkSettingsPanel()
        {
            InitializeComponent();

            //Configure timeout and late data handlers
            SetNoLinkWarning(false);
            // Applied again in SubscribingDeviceChanged once a device is known.
            LockTimeoutHandler(IsCoupler());
        }
        #endregion

        #region Methods

        #region overrides

        protected override void SubscribingDeviceChanged()
        {
            // Check to see if any of the devices are coupler childs - if so, lock the timeout selection
            if(SubscribingDevice?.PublishingLink != null)
            {
                // Keeps Timeout at least at the link's DefaultTimeout whenever the sample period
                // changes.
                SubscribingDevice.PublishingLink.PropertyChanged += PublishingLink_PropertyChanged;

                // Reads the settings before the lock is applied, so that for a coupler the forced
                // Cleardata action set in LockTimeoutHandler overrides the value just read.
                ReadLinkConfiguration();
            }

            SetNoLinkWarning(false);
            LockTimeoutHandler(IsCoupler());
        }

        /// <summary>
        /// Detects the change to sample time and resets the timeout value accordingly
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PublishingLink_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameof(CyclicLinkViewModel.SamplePeriod))
            {
                CyclicLinkViewModel link = sender as CyclicLinkViewModel;
                // If the sender is not a CyclicLinkViewModel, the lifted comparison with null is
                // false and Timeout is left alone. The timeout is only raised to DefaultTimeout,
                // never lowered.
                if(Timeout < link?.DefaultTimeout)
                {
                    Timeout = link.DefaultTimeout;
                }
            }
        }
        #endregion overrides

        #region event handlers


        /// <summary>
        /// Handles the Click event of the ChangeLinkIdButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnChangeLinkIdClick(object sender, RoutedEventArgs e)
        {
            if (SubscribingDevice != null)
            {
                // A LinkId below 1 is treated the same as having no link.
                if(SubscribingDevice.LinkId < 1)
                {
                    SetNoLinkWarning(true);
                    return;
                }

                CyclicLinkViewModel offlineLink = SubscribingDevice.PublishingLink;
                // Only links of subscribers on the active link are passed, as the online links the
                // dialog may change together with the offline one.
                List<CyclicLinkViewModel> onlineLinks = SubscribingDevice.Devices.Where(d => d.IsSubscribingToActiveLink).Where(device => device.SubscribingLink != null).Select(device => device.SubscribingLink).ToList();

                ChangeLinkIdWindow window = new ChangeLinkIdWindow(offlineLink, onlineLinks);
                // Owning the WPF dialog by the main Windows Forms frame's handle keeps it modal
                // above that frame.
                WindowInteropHelper helper = new WindowInteropHelper(window) {
                    Owner = ((System.Windows.Forms.IWin32Window)SystemInstances.FrameForm).Handle
                };
                var result = window.ShowDialog();
                // ShowDialog returns a nullable bool. Only an explicit true reloads the editor.
                if (result.HasValue && result.Value)
                {
                    // Refresh the Editor View to show any change
                    // Also clarity issue as if subnet is changed, devices may no longer be connected together
                    LinkNetworkEditor editor = SystemInstances.Engine.Frame.ActiveView as LinkNetworkEditor;
                    editor?.ReloadFull();
                }
                SetNoLinkWarning(false);
            }
            else
            {
                SetNoLinkWarning(true);
            }
        }


        /// <summary>
        /// Handles the Click event of the BroadcastCheckBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnBroadcastClick(object sender, RoutedEventArgs e)
        {
            // Click fires after the checkbox has toggled, so IsChecked already holds the new
            // state.
            bool broadcastSelected = CheckBoxBroadcast.IsChecked ?? false;

            CyclicLinkViewModel offlineLink = SubscribingDevice?.PublishingLink;
            if (offlineLink != null)
            {
                var currentAddrType = Pool.GetMulticastAddressType(offlineLink.TransportAddress);
                IPAddress ipNewAddress;
                
                if (broadcastSelected)
                {
                    // In easy mode the multicast address is remembered as the preferred one before
                    // it is released. This lets unchecking broadcast later pick the same address
                    // up again, provided it is still in the pool.
                    if (offlineLink.IsEasyMode && currentAddrType == MulticastAddressType.EasyMode)
                    {
                        // Remember the address and release it back to pool for Multicast-Broadcast-Toggle
                        offlineLink.PreferredMulticastIpAddress = offlineLink.TransportAddress;
                        Pool.ReleaseAddress(offlineLink.TransportAddress, false);

                        // Broadcast and multicast are kept mutually exclusive in the checkboxes.
                        if (CheckBoxMulticast.IsChecked ?? false)
                        {
                            CheckBoxMulticast.IsChecked = false;
                        }
                    }
                    else if (currentAddrType == MulticastAddressType.Dynamic)
                    {
                        // Release Multicast Address back to pool for Multicast-Broadcast-Toggle
                        Pool.ReleaseAddress(offlineLink.TransportAddress, true);
                    }
                    ipNewAddress = IPAddress.Broadcast;
                }
                else if (CyclicSysInstances.LinkManager.IsLinkMulticast(offlineLink.LinkId) || offlineLink.PreferredMulticastIpAddress != null)
                {
                    //Use multicast address
                    if (!offlineLink.IsEasyMode)
                    {
                        if (CyclicSysInstances.LinkManager.IsLinkMulticast(offlineLink.LinkId))
                        {
                            // The address taken from the pool is reserved straight away with the
                            // same flag, so it is not handed out again.
                            ipNewAddress = Pool.GetNextAddress(true);
                            Pool.UseAddress(ipNewAddress, true);
                        }
                        else
                        {
                            ipNewAddress = GetAddress();
                        }
                    }
                    else if (!Pool.AvailableAddresses.Any())
                    {
                        // Pool is empty and caller expects a multicast address
                        offlineLink.PreferredMulticastIpAddress = null;

                        // The pool is empty, so the remembered address is dropped and GetAddress
                        // decides. GetAddress can fall back to broadcast when the pool throws.
                        ipNewAddress = GetAddress();
                    }
                    else
                    {
                        // A remembered address is reused only while the pool still lists it as
                        // available.
                        if(offlineLink.PreferredMulticastIpAddress != null 
                            && Pool.AvailableAddresses.Contains(offlineLink.PreferredMulticastIpAddress))
                        {
                            // Try to use previously assigned address
                            ipNewAddress = offlineLink.PreferredMulticastIpAddress;
                            Pool.UseAddress(ipNewAddress, false);
                        }
                        else
                        {
                            // Get Multicast a new address
                            ipNewAddress = offlineLink.PreferredMulticastIpAddress = Pool.GetNextAddress(false);
                        }

                        CheckBoxMulticast.IsChecked = true;
                    }
                }
                else
                {
                    // The link is neither multicast nor has a remembered address. With one active
                    // subscriber GetAddress returns that device's RT interface address. With
                    // several it returns a pool address, or broadcast if the pool throws.
                    ipNewAddress = GetAddress();
                    if (offlineLink.IsEasyMode && !Pool.IsMulticastAddress(ipNewAddress, false))
                    {
                        // This case arises if broadcast is deselected while multicast checkbox is not selected and
                        // the new address is assigned to unicast. In this case the subnet is toggled from unicast
                        // to broadcast and back to unicast and thus should be deselected on theunderlying model.
                        if (CheckBoxMulticast.IsChecked ?? false)
                        {
                            CheckBoxMulticast.IsChecked = false;
                        }
                    }
                }

                offlineLink.TransportAddress = ipNewAddress;


                // Keeps every active subscriber on the publisher's address. Subscribers on
                // loopback keep their address.
                foreach (SubscribingDevice device in SubscribingDevice.Devices)
                {
                    if (device.IsSubscribingToActiveLink && device.SubscribingLink != null && !Equals(device.SubscribingLink.TransportAddress, IPAddress.Loopback))
                    {
                        device.SubscribingLink.TransportAddress = ipNewAddress;
                    }
                }

                offlineLink.LinkSettingsPanelReload();

                SetNoLinkWarning(false);
            }
            else
            {
                //If no linked device, reset checkbox
                CheckBoxBroadcast.IsChecked = !CheckBoxBroadcast.IsChecked;
                SetNoLinkWarning(true);
            }
        }


        /// <summary>
        /// Handles the Click event of the MulticastCheckBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OnMulticastClick(object sender, RoutedEventArgs e)
        {
            CyclicLinkViewModel offlineLink = SubscribingDevice?.PublishingLink;

            // Clears broadcast before anything else, even when there is no linked device, to keep
            // the two options exclusive.
            if (CheckBoxBroadcast.IsChecked ?? false)
            {
                CheckBoxBroadcast.IsChecked = false;
            }

            if (offlineLink != null)
            {
                IPAddress newAdd = null;
                if(CheckBoxMulticast.IsChecked ?? false)
                {
                    // An address that is already multicast is kept. newAdd then stays null and the
                    // transport address is not changed.
                    if (!Pool.IsMulticastAddress(offlineLink.TransportAddress, false))
                    {
                        IPAddress newAddr = offlineLink.PreferredMulticastIpAddress;

                        if (newAddr != null && Pool.AvailableAddresses.Contains(newAddr))
                        {
                            // Try to use previously assigned address
                            newAdd = newAddr;
                            Pool.UseAddress(newAdd, false);
                        }
                        else
                        {
                            newAdd = Pool.GetNextAddress(false);
                        }

                        // Records the address actually taken as the new preferred one. This also
                        // covers a preferred address that was null.
                        if (!ReferenceEquals(newAddr, newAdd))
                        {
                            offlineLink.PreferredMulticastIpAddress = newAdd;
                        }
                    }
                }
                else
                {
                    // Use Unicast
                    if(Pool.IsMulticastAddress(offlineLink.TransportAddress, false))
                    {
                        // The multicast address is released to the pool before a unicast address
                        // is chosen.
                        Pool.ReleaseAddress(offlineLink.TransportAddress, false);

                        newAdd = GetAddress();
                    }

                    // Clearing the preferred address stops a later broadcast toggle from restoring
                    // multicast.
                    if(offlineLink.PreferredMulticastIpAddress != null)
                    {
                        offlineLink.PreferredMulticastIpAddress = null;
                    }
                }

                if(newAdd != null)
                {
                    offlineLink.TransportAddress = newAdd;
                }

                foreach (SubscribingDevice device in SubscribingDevice.Devices)
                {
                    if (device.IsSubscribingToActiveLink && device.SubscribingLink != null && !Equals(device.SubscribingLink.TransportAddress, IPAddress.Loopback))
                    {
                        // Subscribers are re-synced to the current address even when it did not
                        // change.
                        device.SubscribingLink.TransportAddress = newAdd ?? offlineLink.TransportAddress;
                    }
                }
                SetNoLinkWarning(false);

                //Refresh UI
                offlineLink.LinkSettingsPanelReload();
            }
            else
            {
                //If no linked device, reset checkbox
                CheckBoxMulticast.IsChecked = !CheckBoxMulticast.IsChecked;
                SetNoLinkWarning(true);
            }
        }
        
        /// <summary>
        /// Multicast address selection.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void MulticastAddressSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A pure selection or a pure clearing is ignored. Only the replacement of one item by
            // another goes further.
            if ((e.AddedItems.Count > 0 && e.RemovedItems.Count == 0) 
                || (e.AddedItems.Count == 0 && e.RemovedItems.Count > 0))
            {
                return;
            }

            CyclicLinkViewModel offlineLink = SubscribingDevice?.PublishingLink;

            if (e.AddedItems[0] is IPAddress newAddress && e.RemovedItems[0] is IPAddress oldAddress)
            {
                // The old address is released even when there is no link to take the new one.
                Pool.ReleaseAddress(oldAddress, false);

                if (offlineLink != null)
                {
                    Pool.UseAddress(newAddress, false);
                    offlineLink.PreferredMulticastIpAddress = newAddress;
                }
            }
            else if (offlineLink != null)
            {
                // This path is reached when the added or removed item is not an IPAddress. The
                // combo box selection is then taken as the source of truth.
                if (Pool.AvailableAddresses.Contains(offlineLink.ReadModel.TransportAddress))
                {
                    Pool.ReleaseAddress(offlineLink.ReadModel.TransportAddress, false);
                }

                if (ComboBoxMulticastAddresses.SelectedItem is IPAddress multiCastAddress)
                {
                    Pool.UseAddress(multiCastAddress, false);
                    offlineLink.PreferredMulticastIpAddress = multiCastAddress;
                }
            }

            offlineLink?.LinkSettingsPanelReload();
        }
        #endregion event handlers

        /// <summary>
        /// Is reacted when tab is selected. To update the dialog.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSelected(RoutedEventArgs e) {
            CyclicLinkViewModel offlineLink = SubscribingDevice?.PublishingLink;
            if (offlineLink != null) {

				//Refresh UI
				MulticastAddressType addrType = Pool.GetMulticastAddressType(offlineLink.TransportAddress);
				// Broadcast is checked first and takes priority. A mapping in use that is not
				// broadcast clears both checkboxes.
				if (offlineLink.TransportAddress.Equals(IPAddress.Broadcast) && !(CheckBoxBroadcast.IsChecked ?? false)) {
					CheckBoxBroadcast.IsChecked = true;
				} else if (addrType == MulticastAddressType.EasyMode && !(CheckBoxMulticast.IsChecked ?? false)) {
					CheckBoxMulticast.IsChecked = true;
				} else if (addrType == MulticastAddressType.None && !offlineLink.TransportAddress.Equals(IPAddress.Broadcast)) {
					CheckBoxMulticast.IsChecked = CheckBoxBroadcast.IsChecked = false;
				}

				offlineLink.LinkSettingsPanelReload();
			}

			// Checkboxes and the panel are synced before the base handling runs.
			base.OnSelected(e);
		}


		/// <summary>
		/// Set warning text visible (true) or invisible (false).
		/// </summary>
		/// <param name="setOn">if set to <c>true</c> [set on].</param>
		private void SetNoLinkWarning(bool setOn)
        {
            if (setOn)
            {
                NoLinkSet = "No valid link selected";
            }
            else
            {
                NoLinkSet = string.Empty;
            }
        }

        /// <summary>
        /// Reads the link configuration.
        /// </summary>
        private void ReadLinkConfiguration()
        {
            // Guards against re-entry, because the setters called below raise PropertyChanged.
            // Also does nothing until a subscribing device is set.
            if (_rebuilding || SubscribingDevice == null)
            {
                return;
            }

            // While this flag is set, the property setters update only the panel fields and skip
            // pushing values to the devices, so reading the link's own settings back never writes
            // them out again. This includes skipping the minimum-timeout clamp.
            _rebuilding = true;

            CyclicLinkViewModel subscribingLink = SubscribingDevice.SubscribingLink;

            if (subscribingLink != null)
            {
                Timeout = subscribingLink.TimeoutHandler.Timeout;
                TimeoutAction = subscribingLink.TimeoutHandler.Action;
                TimeoutEvent = subscribingLink.TimeoutHandler.EventTask.EventType;
                LatedataAction = subscribingLink.LateDataHandler.Action;
                LatedataEvent = subscribingLink.LateDataHandler.EventTask.EventType;
            }

            //Select Broadcast if co-sys is set to Broadcast
            CheckBoxBroadcast.IsChecked = SubscribingDevice.PublishingLink != null &&
                Equals(SubscribingDevice.PublishingLink.TransportAddress, System.Net.IPAddress.Broadcast);

            //Get overall sync/async options
            //by checking capabilities of all devices subscribing on the link and use the most restricting one
            CyclicLinkViewModel publishingLink = SubscribingDevice.PublishingLink;
            if (publishingLink != null)
            {
                // Starts from the link's own range and narrows it by every active subscriber, so
                // the result is the range all of them accept. Example: link 100..10000, device A
                // 250..8000, device B 125..20000 gives 250..8000.
                long min = publishingLink.LinkCapabilities.MinSamplePeriod;
                long max = publishingLink.LinkCapabilities.MaxSamplePeriod;

                foreach (SubscribingDevice device in SubscribingDevice.Devices)
                {
                    if (device.IsSubscribingToActiveLink)
                    {
                        // Sync links are limited by each device's sync capabilities, other links
                        // by its non-sync capabilities.
                        ILinkCapabilities caps = publishingLink.IsSync ? device.Device.Capabilities.SyncCapabilities : device.Device.Capabilities.NonSyncCapabilities;

                        if (min < caps.MinSamplePeriod)
                        {
                            min = caps.MinSamplePeriod;
                        }

                        if (max > caps.MaxSamplePeriod)
                        {
                            max = caps.MaxSamplePeriod;
                        }
                    }

                }

                MinSamplePeriod = min;
                MaxSamplePeriod = max;

                if (publishingLink.IsEasyMode)
                {
                    bool isMulticast = Pool.IsMulticastAddress(publishingLink.TransportAddress, false);
                    if (CheckBoxMulticast.IsChecked != isMulticast)
                    {
                        CheckBoxMulticast.IsChecked = isMulticast;
                    }
                }
            }

            // AnySubscriberSupportEvents is computed with no backing field, so its change has to
            // be announced by hand after the devices are read.
            OnPropertyChanged("AnySubscriberSupportEvents");

            _rebuilding = false;
        }

        /// <summary>
        /// Gets the address.
        /// </summary>
        /// <returns></returns>
        private IPAddress GetAddress()
        {
            if (SubscribingDevice == null)
            {
                // Returns null without a subscribing device. Callers assign the result as the
                // transport address.
                return null;
            }

            // With more than one active subscriber the link needs a shared pool address. Outside
            // easy mode the pool is asked with true, in easy mode with false.
            if (SubscribingDevice.Devices.Count(d => d.IsSubscribingToActiveLink) > 1)
            {
                try
                {
                    return Pool.GetNextAddress(!(SubscribingDevice.PublishingLink?.IsEasyMode ?? false));
                }
                catch (Exception)
                {

                    // Any pool failure, such as an exhausted pool, falls back to broadcast.
                    return IPAddress.Broadcast;
                }
            }
            else
            {
                // With no active subscriber broadcast is used. With exactly one, that device's
                // unicast interface address is used.
                SubscribingDevice device = SubscribingDevice.Devices.FirstOrDefault(d => d.IsSubscribingToActiveLink);
                if (device == null)
                {
                    return IPAddress.Broadcast;
                }

                return device.Device.RtInterfaceAddress;
            }
        }


        /// <summary>
        /// Check whether the selected link connects a coupler
        /// </summary>
        /// <returns></returns>
        private bool IsCoupler()
        {
            LinkDeviceViewModel editorDevice = null;

            //Primary source of truth is the model
            LinkDeviceViewModel modelparent = SubscribingDevice?.SubscribingLink?.Parent;
            // The model's parent is preferred. The tab's selected item is used only when the model
            // gives none.
            if(modelparent != null)
            {
                editorDevice = modelparent;
            }
            else
            {
                //Backup check since we don't know which calls happed first - the tab init for the new selection, or the event for the old one.
                if (DataContext is MappingsSubTab mappingsSubtab)
                {
                    if(mappingsSubtab.LinkControlSelectedItem is LinkDeviceViewModel radioeditorLink)
                    {
                        editorDevice = radioeditorLink;
                    }
                }
            }

            // If something went wrong and we got no device, return false to preserve current behaviour
            if (editorDevice != null)
            {
                return DeviceTypeHelper.IsCoupler(ProjectHelper.FindObjectAbove<IDeviceObject>(editorDevice.MetaObject)?.MetaObject);
            }
            // Without a device the timeout handler is reported as not a coupler, which leaves it
            // unlocked.
            return false;
        }


		/// <summary>
		/// Set the new state of timeout and late data handler settings
		/// If timeout field is locked, we force the timeout action to the default action and disable the change
		/// </summary>
		/// <param name="locked"></param>
		private void LockTimeoutHandler(bool locked)
        {
            //these settings are not override- or customizable for coupler childs
            //enforce the default action and prohibit change by user
            if (locked)
            {
                // Set before disabling the control. Unless a rebuild is running, the setter pushes
                // Cleardata to every active subscriber.
                TimeoutAction = TimeoutAction.ClearOutputs;
                TimeoutActionChangeEnabled= false;
                return;
            }
            TimeoutActionChangeEnabled = true;
        }

        /// <summary>
        /// Does nothing while a rebuild is running or when no device is set.
        /// </summary>
        internal void Refresh()
        {
            ReadLinkConfiguration();
        }
        #endregion methods
    }
}
