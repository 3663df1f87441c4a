using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Mappings;
using FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Tooltips;
using FenveZa.OfflineCyclicData.Tabs.Sections;
using FenveZa.OfflineCyclicData.Utils;
using FenveZa.OfflineCyclicData.ViewModel;
using FenveZa.ElreVia.Common.ViewModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Devices
{
    /// <summary>
    /// <see cref="DeviceViewModel"/> type.
    /// </summary>
    public abstract class DeviceViewModel : SelectableViewModelBase
    {
        /// <summary>
        /// The currently selected mapping on the <see cref="DeviceViewModel"/>.
        /// </summary>
        private MappingBaseViewModel _selectedMapping;

        /// <inheritdoc />
        public override string Name
        {
            get
            {
                // The name comes from the nearest device, starting at the mapping source device
                // and walking up the project tree, that allows direct communication, because the
                // source device itself may not. The walk stops at the first such device.
                IDeviceObject device = MappingSourceDevice;
                while (device != null && !device.AllowsDirectCommunication)
                {
                    device = ProjectHelper.FindObjectAbove<IDeviceObject>(device);
                }

                // This gives "Unknown" when there is no source device or when no ancestor allows
                // direct communication.
                return device == null ? "Unknown" : device.MetaObject.Name;
            }
        }

        /// <summary>
        /// Gets the subscribing device associated with mapping.
        /// </summary>
        internal SubscribingDevice SubscribingDevice { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="DeviceViewModel"/> is rebuilding mappings.
        /// </summary>
        public bool Rebuilding { get; protected set; }

        /// <summary>
        /// Gets the maximum number of mappings allowed for this device.
        /// </summary>
        public abstract int MaxMappings { get; }

        /// <summary>
        /// Gets a value indicating whether any mapping on the device can create a mask.
        /// </summary>
        public bool CanMask
        {
            get
            {
                // Children of a mapping collection are checked as well as top-level mappings, so a
                // maskable child makes the whole device maskable.
                return Mappings.Any(m => m.CanMask)
                       || Mappings.OfType<MappingCollection>().Any(m => m.Any(cm => cm.CanMask));
            }
        }

        /// <summary>
        /// Gets a collection of mappings in the <see cref="DeviceViewModel"/>.
        /// </summary>
        public ObservableCollection<MappingBaseViewModel> Mappings { get; private set; }

        /// <summary>
        ///  Gets a value indicating the total number of mappings allocated for the <see cref="DeviceViewModel"/>.
        /// </summary>
        public int TotalMappings
        {
            get
            {
                var total = 0;

                // A selected collection adds its own RequiredMappings, and each selected child
                // adds its own as well. For example, a selected collection needing 2 with two
                // selected children needing 1 each gives 4.
                foreach (var mapping in Mappings)
                {
                    if (mapping.IsSelected)
                    {
                        total += mapping.RequiredMappings;
                    }

                    var mappingCollection = mapping as MappingCollection;
                    if (mappingCollection != null)
                    {
                        foreach (MappingBaseViewModel collectionChild in mappingCollection)
                        {
                            if (collectionChild.IsSelected)
                            {
                                total += collectionChild.RequiredMappings;
                            }
                        }
                    }
                }

                return total;
            }
        }

        /// <summary>
        /// Gets or sets the currently selected mapping on the <see cref="SubscribingDevice"/>.
        /// </summary>
        public MappingBaseViewModel SelectedMapping
        {
            get
            {
                return _selectedMapping;
            }

            set
            {
                // Setting the same reference again raises no change notification.
                if (_selectedMapping == value)
                {
                    return;
                }

                _selectedMapping = value;
                OnPropertyChanged("SelectedMapping");
            }
        }

        /// <summary>
        /// Gets the device on which the mapping is added.
        /// </summary>
        protected virtual IDeviceObject MappingSourceDevice
        {
            get
            {
                if (this.SubscribingDevice != null)
                {
                    // For any direction other than Input, the source is the device that owns the
                    // subscribing link. It is null when no subscribing link exists.
                    if (this.MappingSourceDirection != MappingDirection.Input)
                    {
                        CyclicLinkViewModel subscribeLink = this.SubscribingDevice.SubscribingLink;
                        return subscribeLink == null ? null : subscribeLink.Parent.MetaObject.GetReadOnlyParent<IDeviceObject>();
                    }

                    // Input mappings are sourced from the device that owns the publishing link.
                    return this.SubscribingDevice.PublishingLink.Parent.MetaObject.GetReadOnlyParent<IDeviceObject>();
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the mapping source direction.
        /// </summary>
        protected virtual MappingDirection MappingSourceDirection
        {
            get
            {
                if (this.SubscribingDevice != null)
                {
                    // The direction is Input when the publisher supports CANopen index mappings
                    // and Output otherwise. Without a subscribing device it falls back to Input.
                    return this.SubscribingDevice.PublishingLink.Parent.Capabilities.SupportCanOpenIndexMappings ? MappingDirection.Input : MappingDirection.Output;
                }

                return MappingDirection.Input;
            }
        }

        /// <summary>
        /// Gets a collection list of the source mappings of the device.
        /// </summary>
        protected virtual IEnumerable<IMapping> SourceMappings
        {
            get
            {
                // This is null when the subscribing device has no publishing link.
                return SubscribingDevice.PublishingLink?.Mappings;
            }
        }

        /// <summary>
        /// Gets a collection list of the destination/target mappings of the device.
        /// </summary>
        protected virtual IEnumerable<IMapping> DestinationMappings
        {
            get
            {
                // This is null when the subscribing device has no subscribing link.
                return SubscribingDevice.SubscribingLink?.Mappings;
            }
        }
    
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceViewModel"/> class.
        /// </summary>
        /// <param name="sDevice">The <see cref="SubscribingDevice"/> related to the device.</param>
        protected DeviceViewModel(SubscribingDevice sDevice)
            : base(sDevice.DisplayName)
        {
            SubscribingDevice = sDevice;
            // The handler is attached before any item is added, so every added mapping gets its
            // PropertyChanged hook.
            Mappings = new ObservableCollection<MappingBaseViewModel>();
            Mappings.CollectionChanged += OnMappingCollectionChanged;
            ToolTip = new DeviceToolTip(this);
        }

        /// <summary>
        /// An method to determine if the mapping exists on the device
        /// </summary>
        /// <param name="mapping">mapping to
        /// to check on the device</param>
        /// <param name="isBiDirectional"> weather it is bi-drectional mapping</param>
        /// <returns>returns true if the mapping exists</returns>
        protected virtual bool MappingExists(MappingBaseViewModel mapping, bool isBiDirectional)
        {
            // Every link of the target device is searched. A missing device or link list means the
            // mapping is treated as not existing.
            var targetDeviceLinks = SubscribingDevice?.Device?.Links;

            if (targetDeviceLinks != null)
            {
                foreach (var link in targetDeviceLinks)
                {
                    if (IsIecMappingInCollection(mapping, link.Mappings, isBiDirectional))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// An method to determine if the multicast mapping exists on the other devices
        /// </summary>
        /// <param name="mapping">mapping to
        /// to check on the device</param>
        /// <param name="mappingLinkId">mapping link id is used to check if the mapping already exists</param>
        /// <param name="isBiDirectional"> weather it is bi-drectional mapping</param>
        /// <returns>returns true if the mapping exists</returns>
        protected virtual bool MulticastMappingExists(MappingBaseViewModel mapping, int mappingLinkId, bool isBiDirectional)
        {
            if (SubscribingDevice != null)
            {
                // Only other devices on the active link are compared; this device is excluded by
                // its object GUID.
                var otherMulticastDevices =
                    SubscribingDevice.Devices.Where(
                        d => d.IsSubscribingToActiveLink && d.MetaObject.ObjectGuid != SubscribingDevice.MetaObject.ObjectGuid);

                foreach (var multicastDevice in otherMulticastDevices)
                {
                    var multicastLinks = multicastDevice.Device?.Links;
                    if (multicastLinks == null)
                    {
                        continue;
                    }

                    foreach (var link in multicastLinks)
                    {
                        if (IsIecMappingInCollection(mapping, link.Mappings, isBiDirectional))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// An method to determine restricted mapping count that could be required for the device.
        /// </summary>
        /// <returns>returns the required restricted mapping count</returns>
        protected virtual int? RestrictedMappingsCount()
        {
            // The first easy-mode device among the active subscribers sets the limit for all of
            // them.
            var deviceMapping = SubscribingDevice.Devices.Where(d => d.IsSubscribingToActiveLink);
            foreach (var device in deviceMapping)
            {
                if (device.Device.IsEasyModeDevice)
                {
                    return device.SubscribingLink.LinkCapabilities.MappingsPerLink;
                }
            }

            // Null means no restriction applies.
            return null;
        }

        /// <summary>
        /// An method to check if the mapping exists in the passed collection
        /// </summary>
        /// <param name="mapping">MappingBaseViewModel</param>
        /// <param name="mappingCollection">mapping collection to
        /// to check for the mapping</param>
        /// <param name="isBiDirectional"> weather it is bi-drectional mapping</param>
        /// <returns>returns true if the mapping exists in provided collection</returns>
        private bool IsIecMappingInCollection(MappingBaseViewModel mapping, IEnumerable<IMapping> mappingCollection, bool isBiDirectional)
        {
            foreach (var iecMapping in mappingCollection)
            {
                // A mapping only counts as existing when its owner matches the IEC mapping's
                // owner.
                if (mapping.OwnerGuid == iecMapping.Owner)
                {
                    if (isBiDirectional)
                    {
                        // For bidirectional mappings, an exact name match counts in either
                        // direction. An Input mapping also matches names starting with its name
                        // plus the InChannel identifier.
                        if (iecMapping.Name == mapping.Name ||
                            (mapping.MappingDirection == MappingDirection.Input &&
                             iecMapping.Name.StartsWith(string.Format("{0}_{1}", mapping.Name, MappingIdentifier.InChannel))))
                        {
                            return true;
                        }
                        else if (iecMapping.Name != mapping.Name &&
                                 (mapping.MappingDirection != MappingDirection.Output ||
                                  !iecMapping.Name.StartsWith(string.Format("{0}_{1}", mapping.Name, MappingIdentifier.OutChannel))))
                        {
                            continue;
                        }

                        return true;
                    }
                    else
                    {
                        // Prefix matches cover names derived from this mapping: the "_Channel"
                        // forms and the UpperBits and LowerBits forms.
                        if (iecMapping.Name == mapping.Name ||
                            iecMapping.Name.StartsWith(string.Format("{0}_Channel", mapping.Name)) ||
                            iecMapping.Name.StartsWith(string.Format("{0}_{1}", mapping.Name, MappingIdentifier.UpperBits)) ||
                            iecMapping.Name.StartsWith(string.Format("{0}_{1}", mapping.Name, MappingIdentifier.LowerBits)))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Updates visible mapping information on collection change.
        /// </summary>
        /// <param name="sender">Object that contains this event handler.</param>
        /// <param name="e">Event arguments associated with this event.</param>
        private void OnMappingCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Children of a collection are hooked too, so selecting a child updates totals and
                // enabled state.
                foreach (var viewModelBase in e.NewItems.OfType<ViewModelBase>())
                {
                    viewModelBase.PropertyChanged += OnMappingPropertyChanged;
                    var mappingCollection = viewModelBase as MappingCollection;
                    
                    if (mappingCollection != null)
                    {
                        foreach (var mapping in mappingCollection)
                        {
                            mapping.PropertyChanged += OnMappingPropertyChanged;
                        }
                    }
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var viewModelBase in e.OldItems.OfType<ViewModelBase>())
                {
                    // Removed items are unhooked so they stop driving updates on this device.
                    viewModelBase.PropertyChanged -= OnMappingPropertyChanged;
                    var mappingCollection = viewModelBase as MappingCollection;

                    if (mappingCollection != null)
                    {
                        foreach (var mapping in mappingCollection)
                        {
                            mapping.PropertyChanged -= OnMappingPropertyChanged;
                        }
                    }
                }
            }

            // This runs for every collection action, not only Add and Remove.
            OnPropertyChanged("TotalMappings");
            UpdateMappingEnabledState();
        }

        /// <summary>
        /// Updates mappings on device if is selected property changed.
        /// </summary>
        /// <param name="sender">Object that contains this event handler.</param>
        /// <param name="e">Event arguments associated with this event.</param>
        protected void OnMappingPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A selection change alters the total, so the total is announced first. The single
            // mapping is then updated, and enabled state is recomputed last so it reflects that
            // update.
            if (e.PropertyName == "IsSelected")
            {
                OnPropertyChanged("TotalMappings");
                // The sender must be a MappingBaseViewModel; otherwise the cast throws.
                UpdateMapping((MappingBaseViewModel)sender);
                UpdateMappingEnabledState();
            }
            else if (e.PropertyName == "Mask")
            {
                // A mask change leaves totals and the mapping untouched, so only the enabled state
                // is refreshed.
                UpdateMappingEnabledState();
            }
        }

        /// <summary>
        /// Updates mapping on the device.
        /// </summary>
        /// <param name="mapping"><see cref="MappingBaseViewModel"/> type.</param>
        protected abstract void UpdateMapping(MappingBaseViewModel mapping);

        /// <summary>
        /// Updates the enabled state of the mapping.
        /// </summary>
        protected abstract void UpdateMappingEnabledState();
    }
}
