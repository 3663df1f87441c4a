using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Net;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.OfflineCyclicData.Addresses;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Utils;
using FenveZa.OfflineCyclicData.ViewModel;
namespace FenveZa.OfflineCyclicData.Tabs.Sections {
    /// <summary>
    /// View model for a device that is capable of subscribing to a link.
    /// </summary>
    public class SubscribingDevice : WrappedObjectViewModelBase {
        private CyclicLinkViewModel _publishingLink;
        private object _tooltip;
        private static IMulticastAddressPool Pool => CyclicSysInstances.MulticastAddressPool;
        /// <summary>
        /// Gets the identifier for the associated link, or -1 if there's no link
        /// available.
        /// </summary>
        public int LinkId => PublishingLink?.LinkId ?? -1;
        /// <summary>
        /// Gets the identifier for the section associated with the wrapped device.
        /// </summary>
        /// <returns>
        /// The GUID of the parent object.
        /// </returns>
        public Guid SectionId => PublishingLink?.SectionId ?? Guid.Empty;
        /// <summary>
        /// Gets or sets a value indicating whether the link on either side or both
        /// sides of the subscription have IEC object mappings.
        /// </summary>
        public bool IecObjectMappings {
            get { return SupportsIecObjectMappings && (PublishingLink.IecObjectMappings || (SubscribingLink != null && SubscribingLink.IecObjectMappings)); }
            set {
                if (SupportsIecObjectMappings) {
                    PublishingLink.IecObjectMappings = value;
                    if (SubscribingLink != null) {
                        SubscribingLink.IecObjectMappings = value;
                    }
                }
                OnPropertyChanged("IecObjectMappings");
            }
        }
        /// <summary>
        /// Gets a value indicating whether one or both sides of the subscription support
        /// IEC object mappings.
        /// </summary>
        public bool SupportsIecObjectMappings {
            get {
                if (PublishingLink == null || SubscribingLink == null) { return false; }
                if (!PublishingLink.Parent.Capabilities.SupportsIecObjectMappings && !SubscribingLink.Parent.Capabilities.SupportsIecObjectMappings) { return false; }
                bool isEasyModeDevice = PublishingLink.Parent.IsEasyModeDevice || (SubscribingLink != null && SubscribingLink.Parent.IsEasyModeDevice);
                return (PublishingLink.Parent.Capabilities.AutoGvlGeneration || (SubscribingLink != null && SubscribingLink.Parent.Capabilities.AutoGvlGeneration)) || isEasyModeDevice;
            }
        }
        /// <summary>
        /// Gets or sets the collection that contains this line of subscribing device that
        /// can be subscribed to one link.
        /// </summary>
        public ObservableCollection<SubscribingDevice> Devices { get; private set; }
        /// <summary>
        /// Gets the model for the device.
        /// </summary>
        public LinkDeviceViewModel Device { get; }
        /// <summary>
        /// Gets the tooltip.
        /// </summary>
        public override object Tooltip {
            get { return _tooltip; }
            protected set {
                if (_tooltip == value) { return; }
                _tooltip = value;
                OnPropertyChanged(nameof(Tooltip));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this device can subscribe to the active link.
        /// </summary>
        public bool CanSubscribeToActiveLink => CanSubscribeToLink(PublishingLink);
        /// <summary>
        /// Gets or sets a value indicating whether this device is subscribing to the
        /// active link.
        /// </summary>
        public bool IsSubscribingToActiveLink {
            get {
                return SubscribingLink != null;
            }
            set {
                if (value && CanSubscribeToActiveLink) {
                    if (Devices != null) {
                        foreach (SubscribingDevice d in Devices) {
                            d.Device.Save(true);
                        }
                    }
                    CyclicSysInstances.LinkManager.CreateSubscriber(Device.ReadModel, PublishingLink.ReadModel);
                    UpdateMulticastAddress(PublishingLink);
                }
                else if (!value && IsSubscribingToActiveLink) {
                    bool restoreCoupler = false;
                    if (!CanSubscribeToLink(PublishingLink, false)) {
                        restoreCoupler = true;
                        foreach (SubscribingDevice device in Devices.Where(d => d.MetaObject.ObjectGuid != this.MetaObject.ObjectGuid)) {
                            device.OnPropertyChanged("CanSubscribeToActiveLink");
                        }
                    }
                    else {
                        foreach (SubscribingDevice device in Devices) {
                            device.OnPropertyChanged("CanSubscribeToActiveLink");
                        }
                    }
                    foreach (MappingItemViewModel mapping in SubscribingLink?.Mappings) {
                        mapping.PropertyChanged -= this.OnSubscribingMappingChanged;
                    }

                    bool isCouplerBeingDeleted = false;
                    bool hasOtherDevicesInLink = false;

                    // Get the devices currently in the link
                    var linkDevices = CyclicSysInstances.LinkManager.GetReadOnlyLinkDevices(SubscribingLink.LinkId);
                    if (linkDevices != null && linkDevices.Count() > 1) {
                        hasOtherDevicesInLink = true;
                    }
                    else {
                        isCouplerBeingDeleted = DeviceTypeHelper.IsCoupler(SubscribingLink.Parent?.Parent?.MetaObject);
                    }

                    SystemInstances.ObjectMgr.RemoveObject(SubscribingLink.MetaObject.ProjectHandle, SubscribingLink.MetaObject.ObjectGuid);

                    if (restoreCoupler) {
                        OnPropertyChanged("CanSubscribeToActiveLink");
                    }

                    UpdateMulticastAddress(PublishingLink);

                    if (hasOtherDevicesInLink) {
                        foreach (SubscribingDevice device in Devices) {
                            device.OnPropertyChanged(nameof(CanSubscribeToActiveLink));
                        }
                    }
                    // Otherwise checkbox availability can only change on couplers, update
                    // the couplers only
                    else if (isCouplerBeingDeleted) {
                        foreach (SubscribingDevice device in Devices.Where(d => DeviceTypeHelper.IsCoupler(d.MetaObject?.GetReadOnlyParent<IDeviceObject>()?.MetaObject))) {
                            device.OnPropertyChanged(nameof(CanSubscribeToActiveLink));
                        }
                    }
                    UpdateTooltip();
                }

                OnPropertyChanged("IsSubscribingToActiveLink");
            }
        }
        /// <summary>
        /// Gets or sets the viewmodel of the link this device is publishing to. Subscribing
        /// to this link will match it exactly with delegation to the publisher.
        /// </summary>
        public CyclicLinkViewModel PublishingLink {
            get {
                return _publishingLink;
            }
            set {
                if (_publishingLink != null) {
                    _publishingLink.PropertyChanged -= OnPublisherPropertyChanged;
                    foreach (MappingItemViewModel mapping in _publishingLink.Mappings) {
                        mapping.PropertyChanged -= this.OnPublishingMappingChanged;
                    }
                }
                _publishingLink = value;
                if (_publishingLink != null) {
                    _publishingLink.PropertyChanged += OnPublisherPropertyChanged;
                    foreach (MappingItemViewModel mapping in _publishingLink.Mappings) {
                        mapping.PropertyChanged += this.OnPublishingMappingChanged;
                    }
                }
                OnPropertyChanged("PublishingLink");
                OnPropertyChanged("SubscribingLink");
                OnPropertyChanged("IsSubscribingToActiveLink");
                OnPropertyChanged("CanSubscribeToActiveLink");
            }
        }
        /// <summary>
        /// Gets the subscriber that references the network section's active link.
        /// </summary>
        public CyclicLinkViewModel SubscribingLink {
            get {
                if (PublishingLink != null) {
                    return Device.Links.FirstOrDefault(l => l.IsSubscribing && l.LinkId == PublishingLink.LinkId);
                }
                return null;
            }
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="SubscribingDevice"/> class.
        /// </summary>
        public SubscribingDevice(LinkDeviceViewModel device, ObservableCollection<SubscribingDevice> devices) {
            this.Device = device;
            this.Devices = devices;
            this.Device.Links.CollectionChanged += this.Links_CollectionChanged;
            foreach (CyclicLinkViewModel link in Device.Links) {
                if (!(link.IsSubscribing && DeviceTypeHelper.IsCoupler(Device.Parent.MetaObject))) { continue; }
                foreach (MappingItemViewModel mapping in link.Mappings) {
                    mapping.PropertyChanged += this.OnSubscribingMappingChanged;
                }
            }
        }

        /// <summary>
        /// Determines whether this can subscribe the specified link.
        /// </summary>
        /// <param name="link">
        /// The link.
        /// </param>
        /// <returns>
        /// <c>true</c> if this can subscribe to the specified link; otherwise, <c>false
        /// </c>.
        /// </returns>
        private bool CanSubscribeToLink(CyclicLinkViewModel link, bool deleteOnInvalid = true) {
            if (link == null) { return false; }
            if (!CyclicSysInstances.LinkManager.CanSubscribeToLink(link.ReadModel, Device.ReadModel, out var validationMessages)) {
                Tooltip = validationMessages;
                if (deleteOnInvalid) {
                    IsSubscribingToActiveLink = false;
                }
                return false;
            }
            UpdateTooltip();
            return true;
        }

        /// <summary>
        /// Updates the tooltip to show contextual information.
        /// </summary>
        private void UpdateTooltip() {
            this.Tooltip = new List<string>() { "Tick the device on the right to subscribe to the transmitting link." };
            if (IsSubscribingToActiveLink && SubscribingLink.IsEasyMode) {
                this.Tooltip = new List<string>() { "To configure receiving mappings on an Easy Mode device please refer to menu 10 on the Ethernet module."};
            }
        }

        /// <summary>
        /// Determines whether the device supports the mapping at this position, for
        /// any direction.
        /// </summary>
        private bool CanSupportMapping(IMapping mapping) {
            var caps = (SubscribingLink.IsSync ? Device.Capabilities.SyncCapabilities : Device.Capabilities.NonSyncCapabilities);
            return !(mapping.Index >= caps.MappingsPerLink);
        }

        /// <summary>
        /// Ensures the matching mapping on the subscribing side is identical.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="PropertyChangedEventArgs"/> instance containing the event
        /// data.
        /// </param>
        private void OnPublishingMappingChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName != "Type" && e.PropertyName != "Name") { return; }
            var mapping = sender as IMapping;
            if (mapping != null) {
                // If subscribing, make sure it supports the mapping else set it to none
                if (SubscribingLink != null) {
                    if (CanSupportMapping(mapping)) {
                        // a renamed custom mapping that already exists on the subscribing side is left as it is
                        if (!(e.PropertyName == "Name" && mapping.Name.Contains("CustomMapping") && SubscribingLink.ReadModel.Mappings.Any(m => m.Name == mapping.Name))) {
                            // the target must match the transmitter
                            CyclicSysInstances.MappingHelper.MakeMappingsMatch(mapping, SubscribingLink.WriteModel);
                            SubscribingLink.Mappings.Refresh();
                        }
                    }
                    else {
                        mapping.Type = MappingType.Empty;
                    }
                }
                OnPropertyChanged("CanSubscribeToActiveLink");
            }
        }

        /// <summary>
        /// Ensures the matching mapping is identical.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="PropertyChangedEventArgs"/> instance containing the event
        /// data.
        /// </param>
        private void OnSubscribingMappingChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName != "Name") { return; }
            var mapping = sender as IMapping;
            if (mapping != null && PublishingLink != null) {
                if (!mapping.Name.Contains("CustomMapping") || PublishingLink.ReadModel.Mappings.Any(m => m.Name == mapping.Name)) {
                    // only custom mappings missing on the transmitter are synced
                    return;
                }
                // the transmitter must match the target i.e. the subscriber can drive the transmitter mapping read from the device
                // however this should only really happen for custom mappings
                CyclicSysInstances.MappingHelper.MakeMappingsMatch(mapping, PublishingLink.WriteModel);
                PublishingLink.Mappings.Refresh();
            }
        }

        /// <summary>
        /// Called when a property of the publishing link viewmodel changes.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="PropertyChangedEventArgs"/> instance containing the event
        /// data.
        /// </param>
        private void OnPublisherPropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "SamplePeriod") {
                OnPropertyChanged("CanSubscribeToActiveLink");
                if (IsSubscribingToActiveLink) {
                    SubscribingLink.SamplePeriod = PublishingLink.SamplePeriod;
                }
            }
            else if (e.PropertyName == "TransportAddress" && IsSubscribingToActiveLink) {
                // A device that subscribes to its own transmitting link transmits and
                // receives on loopback.
                SubscribingLink.TransportAddress = PublishingLink.Parent == SubscribingLink.Parent ? IPAddress.Loopback : PublishingLink.TransportAddress;
            }
        }
        private void Links_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            OnPropertyChanged("IsSubscribingToActiveLink");
            OnPropertyChanged("SubscribingLink");
            if (SubscribingLink != null) {
                // set event listen for each mapping in added SubscribingLink
                if (DeviceTypeHelper.IsCoupler(SubscribingLink.Parent?.Parent?.MetaObject) && e.Action == NotifyCollectionChangedAction.Add) {
                    foreach (MappingItemViewModel itemVM in SubscribingLink.Mappings) {
                        itemVM.PropertyChanged += this.OnSubscribingMappingChanged;
                    }
                }
            }
        }
        /// <summary>
        /// Updates addresses for multicast links; ensures addresses are synced
        /// on both sides of a link.
        /// </summary>
        /// <param name="publishingLink">The publishing cyclic link.</param>
        private void UpdateMulticastAddress(CyclicLinkViewModel publishingLink) {
            if (publishingLink != null && !publishingLink.TransportAddress.Equals(IPAddress.Broadcast)) {
                bool easyModeLink = publishingLink.IsEasyMode;
                var currentAddress = this.PublishingLink.ReadModel.TransportAddress;

                if (CyclicSysInstances.LinkManager.IsLinkMulticast(publishingLink.LinkId)) {
                    // Valid addresses(Easy) are a subset of 'full' addresses, so make sure this isn't a 'full' address being used.
                    if (easyModeLink && !Pool.IsMulticastAddress(currentAddress, false)) {
                        if (Pool.IsMulticastAddress(currentAddress, true)) {
                            Pool.ReleaseAddress(currentAddress, true);
                        }

                        if (publishingLink.PreferredMulticastIpAddress != null && Pool.AvailableAddresses.Contains(publishingLink.PreferredMulticastIpAddress)) {
                            Pool.UseAddress(publishingLink.PreferredMulticastIpAddress, false);
                            publishingLink.WriteModel.TransportAddress = publishingLink.PreferredMulticastIpAddress;
                            return;
                        }
                        // Try to use next address
                        var newAddress = Pool.GetNextAddress(false);
                        if (newAddress != null) {
                            publishingLink.WriteModel.TransportAddress = publishingLink.PreferredMulticastIpAddress = newAddress;
                        }
                        else {
                            publishingLink.WriteModel.TransportAddress = IPAddress.Broadcast;
                        }
                    }
                    // Valid addresses(Non-Easy) are a superset, so check if its using an 'Easy' one.
                    else if (!easyModeLink && !Pool.IsMulticastAddress(currentAddress, true)) {
                        if (Pool.IsMulticastAddress(currentAddress, false)) {
                            Pool.ReleaseAddress(currentAddress, false);
                        }

                        var newAddress = Pool.GetNextAddress(true);
                        if (newAddress != null) {
                            publishingLink.WriteModel.TransportAddress = newAddress;
                        }
                        else {
                            publishingLink.WriteModel.TransportAddress = IPAddress.Broadcast;
                        }
                    }
                }
                // Release unused multicast addresses and address the first subscriber
                else {
                    MulticastAddressType oldAddress = Pool.GetMulticastAddressType(currentAddress);
                    if (oldAddress != MulticastAddressType.None) {
                        Pool.ReleaseAddress(currentAddress, oldAddress == MulticastAddressType.Dynamic);
                    }

                    var newSubscriber = this.Devices.FirstOrDefault(d => d.IsSubscribingToActiveLink);
                    publishingLink.WriteModel.TransportAddress = newSubscriber != null ? newSubscriber.Device.RtInterfaceAddress : IPAddress.Broadcast;
                }
            }
        }

        #region DisplayName & MetaObject
        public override string DisplayName => Device.FullDeviceName;
        public override IMetaObject MetaObject => Device.MetaObject;
        #endregion
    }
}
