/*
 * Builds the mapping list for a coupler link and keeps its selection rules up to date. The
 * constructor first adds the link's default mappings. It then adds one entry per input or output
 * channel of each child device that is included in the build, numbering each device's channels
 * with addresses. Next it reattaches the publisher and subscriber slots already stored on the
 * link, and adds entries for stored mappings that have no owner. If nothing ends up selected, it
 * selects every selectable entry and saves the link. UpdateMappingEnabledState recomputes
 * CanSelect and tooltip flags against a mapping limit. UpdateMapping claims or releases link slots
 * when a selection changes.
 */
namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Devices
{
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.LanguageModel;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.DeviceObject;
    using FenveZa.MachineControlStudio.Common;
    using FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Mappings;
    using FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Tooltips;
    using FenveZa.OfflineCyclicData.Tabs.Sections;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Mapping panel Coupler view model
    /// </summary>
    /// <seealso cref="DeviceViewModel" />
    public sealed class CouplerViewModel : DeviceViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CouplerViewModel"/> class.
        /// </summary>
        /// <param name="sDevice">The s device.</param>
        public CouplerViewModel(SubscribingDevice sDevice)
            : base(sDevice)
        {
            // UpdateMapping returns at once while Rebuilding is true, so entries added and
            // selected during construction do not claim new link slots.
            this.Rebuilding = true;
            // The link counts as easy mode when the parent of either its publishing end or its
            // subscribing end is an easy-mode device; every mapping created below carries this
            // flag.
            bool easyModeLink = sDevice.PublishingLink.Parent.IsEasyModeDevice || sDevice.SubscribingLink.Parent.IsEasyModeDevice;
            // Despite its name, this variable holds a MappingDirection. Input takes the publishing
            // link's default output mappings and fills source addresses. Output takes the
            // subscribing link's default input mappings and fills destination addresses.
            var isPublisher = this.MappingSourceDirection;
            foreach (var mapping in isPublisher == MappingDirection.Input ? sDevice.PublishingLink.LinkCapabilities.DefaultOutputMappings : sDevice.SubscribingLink.LinkCapabilities.DefaultInputMappings)
            {
                // The owner is the source device's object GUID, so the stored-mapping pass below
                // can match these entries by owner.
                var mappingVM = new UintMappingViewModel(this, mapping.Name, isPublisher, true)
                {
                    OwnerGuid = this.MappingSourceDevice.MetaObject.ObjectGuid,
                    Description = mapping.Description,
                    IsEasyModeMapping = easyModeLink,
                };
                // Only one side of the address is set, from the mapping's CAN index and subindex.
                // A direction other than Input or Output leaves both sides unset.
                switch (isPublisher)
                {
                    case MappingDirection.Input:
                        mappingVM.SourceAddress = new MappingAddress(mapping.CanIndex, mapping.CanSubIndex);
                        break;

                    case MappingDirection.Output:
                        mappingVM.DestinationAddress = new MappingAddress(mapping.CanIndex, mapping.CanSubIndex);
                        break;
                }

                this.Mappings.Add(mappingVM);
            }
            if (this.MappingSourceDevice != null)
            {
                var projectHandle = this.MappingSourceDevice.MetaObject.ProjectHandle;
                // Only sub-objects that can be read and are not excluded from the build take part.
                // Their order, and so their address numbering, follows SubObjectGuids.
                IEnumerable<Guid> includedObjects = this.GetIncludedObjects(this.MappingSourceDevice.MetaObject.SubObjectGuids, projectHandle);
                // Each device child gets its own address index, starting at 0x2200 and increasing
                // by one per device (see the increment after the channel loop). For example, the
                // first device's channels get (0x2200,1), (0x2200,2) and the second device's get
                // (0x2201,1).
                var deviceIndex = 0x2200;
                foreach (var objectGuid in includedObjects)
                {
                    var stub = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                    // Sub-objects that are not devices are skipped and do not use up an address
                    // index.
                    if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                    {
                        bool isDualChl;
                        int subIndexOverride;
                        var deviceMappings = this.GetDeviceMappings(stub, isPublisher, easyModeLink, out isDualChl, out subIndexOverride);
                        // Subindexes normally start at 1. For a device with a dual connector they
                        // start at subIndexOverride, which is 1 plus any positive DI count read
                        // from that connector. With a DI count of 4, numbering starts at 5.
                        var currentMappingIndex = isDualChl ? subIndexOverride : 1;
                        foreach (var mapping in deviceMappings)
                        {
                            var anlgMapping = mapping as AnalogChannel;
                            var mltDigitalMapping = mapping as MultiDigitalChannel;
                            // Analog and multi-digital channels are collections. Each child gets
                            // its own consecutive subindex, while the collection itself is added
                            // to Mappings as one entry.
                            if (anlgMapping != null || mltDigitalMapping != null)
                            {
                                MappingCollection mappingCollect = anlgMapping != null ? (MappingCollection)anlgMapping : (MappingCollection)mltDigitalMapping;
                                foreach (var analogChannel in mappingCollect)
                                {
                                    // The same address goes on the source side for Input and on
                                    // the destination side for Output, matching the default
                                    // mappings above.
                                    var address = new MappingAddress(deviceIndex, currentMappingIndex);
                                    switch (isPublisher)
                                    {
                                        case MappingDirection.Input:
                                            analogChannel.SourceAddress = address;
                                            break;

                                        case MappingDirection.Output:
                                            analogChannel.DestinationAddress = address;
                                            break;
                                    }

                                    currentMappingIndex++;
                                }
                            }
                            else
                            {
                                // Single channels use exactly one subindex each.
                                var address = new MappingAddress(deviceIndex, currentMappingIndex);
                                switch (isPublisher)
                                {
                                    case MappingDirection.Input:
                                        mapping.SourceAddress = address;
                                        break;

                                    case MappingDirection.Output:
                                        mapping.DestinationAddress = address;
                                        break;
                                }

                                currentMappingIndex++;
                            }

                            this.Mappings.Add(mapping);
                        }

                        // The index advances only after a device's channels are numbered, even
                        // when that device produced no mappings.
                        deviceIndex++;
                    }
                }

                // Reattaches slots already stored on the link, so a rebuilt list shows the earlier
                // selection.
                if (this.SourceMappings != null && this.DestinationMappings != null)
                {
                    foreach (var mapping in this.SourceMappings)
                    {
                        // A source slot whose type is not Empty is in use; Empty slots are free
                        // and are skipped here.
                        if (mapping.Type != OfflineCyclicData.Links.Mappings.MappingType.Empty)
                        {
                            // The loop walks a snapshot of Mappings, so the list itself is not
                            // enumerated while view models are updated.
                            var mappings = this.Mappings.ToList();
                            foreach (var customMapping in mappings)
                            {
                                // Every view model whose OwnerGuid equals the slot's owner is
                                // offered the stored publisher slot. Several channels of one
                                // device share an owner, so all of them are offered it.
                                if (customMapping.OwnerGuid == mapping.Owner)
                                {
                                    customMapping.SetExisingPublisherMapping(mapping);
                                    // Publisher and subscriber slots are paired by equal Index. If
                                    // no subscriber slot has that index, only the publisher side
                                    // is set.
                                    var dMap = this.DestinationMappings.FirstOrDefault(m => m.Index == mapping.Index);
                                    if (dMap != null)
                                    {
                                        customMapping.SetExistingSubscribererMapping(dMap);
                                    }
                                }
                            }
                        }
                    }

                    // In-use slots whose Owner is Guid.Empty match no view model built above. Each
                    // one gets its own entry, pre-selected so it keeps counting as selected.
                    var sMaps = this.SourceMappings.Where(m => m.Type != OfflineCyclicData.Links.Mappings.MappingType.Empty && m.Owner == Guid.Empty);
                    foreach (var mapping in sMaps)
                    {
                        var analogMapping = new UnknownCustomMappingViewModel(this, mapping, this.DestinationMappings.FirstOrDefault(m => m.Index == mapping.Index), isPublisher) { IsSelected = true };
                        analogMapping.SetExisingPublisherMapping(mapping);
                        var dMap = this.DestinationMappings.FirstOrDefault(m => m.Index == mapping.Index);
                        if (dMap != null)
                        {
                            analogMapping.SetExistingSubscribererMapping(dMap);
                        }

                        this.Mappings.Add(analogMapping);
                    }
                }
            }

            // Rebuilding is cleared before the initial selection, so UpdateMapping no longer
            // returns early from here on.
            this.Rebuilding = false;
            // The initial selection runs only when nothing was restored or pre-selected, as on a
            // link with no stored mappings.
            if (!this.Mappings.Any(m => m.IsSelected))
            {
                this.SelectInitalMappings();
            }
        }

        /// <summary>
        /// Gets the maximum mappings.
        /// </summary>
        /// <value>
        /// The maximum mappings.
        /// </value>
        public override int MaxMappings
        {
            get
            {
                // The limit always comes from the publishing link's capabilities, whichever
                // direction this view model maps.
                return this.SubscribingDevice.PublishingLink.LinkCapabilities.MappingsPerLink;
            }
        }

        /// <summary>
        /// Selects the inital mappings.
        /// </summary>
        private void SelectInitalMappings()
        {
            // Selects every entry that is currently selectable, then saves once if anything
            // changed.
            var selectedMapping = false;
            foreach (var mapping in this.Mappings)
            {
                if (mapping.CanSelect && !mapping.IsSelected)
                {
                    mapping.IsSelected = true;
                    selectedMapping = true;
                }
            }

            if (selectedMapping)
            {
                // Output saves the publishing link; any other direction saves the subscribing
                // link.
                if (this.MappingSourceDirection == MappingDirection.Output)
                {
                    this.SubscribingDevice.PublishingLink.Save();
                }
                else
                {
                    this.SubscribingDevice.SubscribingLink.Save();
                }
            }
        }

        /// <summary>
        /// Updates the mapping enabled state.
        /// </summary>
        protected override void UpdateMappingEnabledState()
        {
            // Each entry's tooltip is cleared first and then rebuilt from the flags set below.
            foreach (var mapping in this.Mappings)
            {
                // This is a hard cast, so every mapping's ToolTip must be a MappingToolTip or an
                // InvalidCastException is thrown.
                var toolTip = (MappingToolTip)mapping.ToolTip;
                toolTip.Clear();

                // The easy-mode limit applies only when RestrictedMappingsCount has a value below
                // MaxMappings. With MaxMappings 8, a restricted count of 4 gives a limit of 4,
                // while a restricted count of 10 leaves the limit at 8.
                int? easyModeRestrictedMappingsCount = this.RestrictedMappingsCount();
                bool easyModeMappingExists = false;
                if (easyModeRestrictedMappingsCount.HasValue && easyModeRestrictedMappingsCount < this.MaxMappings)
                {
                    easyModeMappingExists = true;
                }

                if (mapping.IsSelected)
                {
                    // The count includes this entry, so a selected entry can be cleared only while
                    // another one is also selected. The last selected entry stays locked on.
                    mapping.CanSelect = this.Mappings.Count(m => m.IsSelected) > 1;
                    // For a collection with its own required count: if exactly one child is
                    // selected, the unselected children are enabled and the selected child keeps
                    // its current state. Otherwise every child is enabled.
                    if (mapping.RequiredMappings > 0)
                    {
                        var mappingCollect = mapping as MappingCollection;
                        if (mappingCollect != null)
                        {
                            if (mappingCollect.Count(d => d.IsSelected) == 1)
                            {
                                foreach (var handle in mappingCollect.Where(d => !d.IsSelected))
                                {
                                    handle.CanSelect = true;
                                }
                            }
                            else
                            {
                                // The assignment evaluates to true, so All visits and enables
                                // every child.
                                mappingCollect.All(d => d.CanSelect = true);
                            }
                        }
                    }
                    else if (!mapping.CanSelect && mapping.RequiredMappings == 0)
                    {
                        var mappingCollect = mapping as MappingCollection;
                        if (mappingCollect != null)
                        {
                            bool moreThanOne = mappingCollect.Count(cMapping => cMapping.IsSelected) > 1;
                            foreach (var cMapping in mappingCollect)
                            {
                                if ((moreThanOne) || (!moreThanOne && !cMapping.IsSelected))
                                {
                                    cMapping.CanSelect = true;
                                }
                                else
                                {
                                    cMapping.CanSelect = false;
                                }

                                // Children of a multi-digital channel may be collections
                                // themselves. The same one-selected rule is applied one level
                                // further down.
                                if (mapping is MultiDigitalChannel)
                                {
                                    var multiCollection = cMapping as MappingCollection;
                                    if (multiCollection != null)
                                    {
                                        if (multiCollection.Count(d => d.IsSelected) == 1)
                                        {
                                            foreach (var handle in multiCollection.Where(d => !d.IsSelected))
                                            {
                                                handle.CanSelect = true;
                                            }
                                        }
                                        else
                                        {
                                            multiCollection.All(d => d.CanSelect = true);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (mapping.RequiredMappings == 0)
                    {
                        var mappingCollect = mapping as MappingCollection;
                        if (mappingCollect != null)
                        {
                            // For a selected, clearable zero-cost collection: when one more
                            // mapping would exceed the limit, only its selected children stay
                            // enabled. With limit 8 and TotalMappings 8, 9 > 8 disables the
                            // unselected children. Otherwise the children are left unchanged.
                            if (this.TotalMappings + 1 > ((easyModeMappingExists) ? easyModeRestrictedMappingsCount : this.MaxMappings))
                            {
                                foreach (var cMapping in mappingCollect)
                                {
                                    if (cMapping.IsSelected)
                                    {
                                        cMapping.CanSelect = true;
                                    }
                                    else
                                    {
                                        cMapping.CanSelect = false;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // An unselected entry that already exists elsewhere is disabled and flagged,
                    // and the loop moves on before any limit flag is set. For input mappings on a
                    // link the LinkManager reports as multicast, an entry already present on that
                    // link is handled the same way with the multicast flag.
                    if (this.MappingExists(mapping, mapping is AnalogChannel && ((AnalogChannel)mapping).IsDualChl))
                    {
                        mapping.CanSelect = false;
                        toolTip.AlreadyExists = true;
                        continue;
                    }
                    else if (mapping.MappingDirection == MappingDirection.Input
                             && this.SubscribingDevice?.PublishingLink?.LinkId is int linkID
                             && CyclicSysInstances.LinkManager.IsLinkMulticast(linkID)
                             && this.MulticastMappingExists(mapping, linkID, mapping is AnalogChannel && ((AnalogChannel)mapping).IsDualChl))
                    {
                        mapping.CanSelect = false;
                        toolTip.AlreadyExistsMulticastLink = true;
                        continue;
                    }

                    // The cost of selecting an entry is its RequiredMappings. For a zero-cost
                    // collection it is the sum of its children's counts, so two children requiring
                    // 1 each cost 2.
                    var reqMappings = mapping.RequiredMappings;
                    if (reqMappings == 0)
                    {
                        var mappingCollect = mapping as MappingCollection;
                        if (mappingCollect != null)
                        {
                            foreach (var cMapping in mappingCollect)
                            {
                                reqMappings += cMapping.RequiredMappings;
                            }
                        }
                    }

                    // The nullable is only read when easyModeMappingExists is true, and that
                    // requires HasValue.
                    int maximumMappings = easyModeMappingExists ? (int)easyModeRestrictedMappingsCount : this.MaxMappings;
                    // With limit 8, TotalMappings 7 and cost 2, the total of 9 exceeds 8, so the
                    // entry cannot be selected.
                    mapping.CanSelect = (this.TotalMappings + reqMappings) <= maximumMappings;

                    // A collection too large to select as a whole still has all its children
                    // enabled while at least one slot is free, as with TotalMappings 7 under a
                    // limit of 8, so they can be picked one by one.
                    if (!mapping.CanSelect && mapping.RequiredMappings == 0)
                    {
                        if (this.TotalMappings < maximumMappings)
                        {
                            var mappingCollect = mapping as MappingCollection;
                            if (mappingCollect != null)
                            {
                                foreach (var cMapping in mappingCollect)
                                {
                                    cMapping.CanSelect = true;
                                }
                            }
                        }
                    }

                    // The tooltip flag names whichever limit was applied.
                    if (easyModeMappingExists)
                    {
                        toolTip.NoMappingsLeftEasyModeRestricted = !mapping.CanSelect;
                    }
                    else
                    {
                        toolTip.NoMappingsLeft = !mapping.CanSelect;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the mapping.
        /// </summary>
        /// <param name="vm">The mapping view model.</param>
        protected override void UpdateMapping(MappingBaseViewModel vm)
        {
            // Entries with RequiredMappings 0 claim and release no slots here. While rebuilding,
            // nothing is changed.
            if (vm.RequiredMappings == 0 || this.Rebuilding)
            {
                return;
            }

            if (vm.IsSelected)
            {
                // Takes the first free publisher slot and marks it Can401, so the next selection's
                // search skips it. If no slot is free, the selection claims nothing.
                var pMapping = this.SubscribingDevice.PublishingLink.Mappings.FirstOrDefault(m => m.Type == OfflineCyclicData.Links.Mappings.MappingType.Empty);
                if (pMapping != null)
                {
                    vm.SetNewPublisherMapping(pMapping);
                    pMapping.Type = OfflineCyclicData.Links.Mappings.MappingType.Can401;
                    // The subscriber slot with the same Index is paired with it, as in the restore
                    // pass in the constructor.
                    var sMapping = this.SubscribingDevice.SubscribingLink.Mappings.FirstOrDefault(m => m.Index == pMapping.Index);
                    if (sMapping != null)
                    {
                        vm.SetNewSubscribererMapping(sMapping);
                    }
                }
            }
            else
            {
                // Deselecting releases both slots. An unknown custom mapping exists only because
                // of its stored slot, so it is also removed from the list.
                vm.SetNewPublisherMapping(null);
                vm.SetNewSubscribererMapping(null);
                if (vm is UnknownCustomMappingViewModel)
                {
                    this.Mappings.Remove(vm);
                }
            }
        }

        /// <summary>
        /// Determines whether the provided meta object is excluded from the build.
        /// </summary>
        /// <param name="meta">The meta.</param>
        /// <returns><c>true</c> if the specified meta is excluded from the build; otherwise, <c>false</c>.</returns>
        private bool IsExcludedFromBuild(IMetaObject meta)
        {
            // A null meta object counts as included.
            if (meta != null)
            {
                var buildProperty = from p in meta.Properties where p is IBuildProperty4 select p;
                if (buildProperty != null)
                {
                    // The object is excluded when any of its IBuildProperty4 properties has
                    // ExcludeFromBuildLocal set.
                    if (buildProperty.Any(prop =>
                    {
                        IBuildProperty4 buildProperty4;
                        return (buildProperty4 = prop as IBuildProperty4) != null && buildProperty4.ExcludeFromBuildLocal;
                    }))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the objects that are included in the build.
        /// </summary>
        /// <param name="objectIDs">The object i ds to check.</param>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>
        /// A list of objects that are included in the build.
        /// </returns>
        private Guid[] GetIncludedObjects(Guid[] objectIDs, int projectHandle)
        {
            // Keeps the input order, and drops IDs whose object cannot be read or is excluded from
            // the build.
            var included = new List<Guid>();
            foreach (var objectID in objectIDs)
            {
                var meta = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectID);
                var subObject = meta;
                if (meta != null && !this.IsExcludedFromBuild(subObject))
                {
                    included.Add(objectID);
                }
            }

            return included.ToArray();
        }

        /// <summary>
        /// Gets the device mappings.
        /// </summary>
        /// <param name="stub">The stub.</param>
        /// <param name="direction">The direction.</param>
        /// <param name="easyModeLink">if set to <c>true</c> [easy mode link].</param>
        /// <param name="isDualChl">if set to <c>true</c> [is dual CHL].</param>
        /// <param name="subIndexOverride">The sub index override.</param>
        /// <returns>A collection of device mappings.</returns>
        private IEnumerable<MappingBaseViewModel> GetDeviceMappings(IMetaObjectStub stub, MappingDirection direction, bool easyModeLink, out bool isDualChl, out int subIndexOverride)
        {
            // These defaults are returned unchanged when no dual connector is read.
            isDualChl = false;
            subIndexOverride = 1;
            var mappings = new List<MappingBaseViewModel>();
            // If the object is not an IDeviceObject, an empty list is returned.
            IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object as IDeviceObject;
            if (device != null)
            {
                foreach (IConnector conn in device.Connectors)
                {
                    // Only connectors in the Child role with module type 0xa417 are read; all
                    // others are ignored.
                    if (conn.ConnectorRole == ConnectorRole.Child && conn.ModuleType == 0xa417)
                    {
                        // Any exception while reading a connector, such as a missing parameter,
                        // discards that connector only. Flags already set for it stay set.
                        try
                        {
                            // Parameter 1001 gives the channel type with surrounding single quotes
                            // trimmed. Parameter 1002 gives its count as text.
                            string type = conn.HostParameterSet.GetParameter(1001).Value.Trim('\'');
                            string index = conn.HostParameterSet.GetParameter(1002).Value;
                            MappingBaseViewModel mapping = null;
                            // A continue inside this switch moves to the next connector, which
                            // skips channel types that belong to the other direction. An unknown
                            // type leaves mapping null, and nothing is added.
                            switch (type)
                            {
                                case "DI":
                                    if (direction == MappingDirection.Output)
                                    {
                                        continue;
                                    }

                                    // A count that is blank, non-numeric or not positive produces
                                    // no mapping.
                                    if (!string.IsNullOrWhiteSpace(index))
                                    {
                                        int o;
                                        if (int.TryParse(index, out o))
                                        {
                                            if (o > 0)
                                            {
                                                // Above 16 channels, a multi-digital channel is
                                                // built with the count rounded up to groups of 16. A
                                                // count of 20 gives 1.25, rounded up to 2; 32 gives
                                                // exactly 2; 16 or less gives a single
                                                // DigitalChannel.
                                                if (o > 16)
                                                {
                                                    double diOffsetCount = o / 16.0;

                                                    if (diOffsetCount - Math.Truncate(diOffsetCount) != 0)
                                                    {
                                                        diOffsetCount = (int)diOffsetCount + 1;
                                                    }

                                                    mapping = new MultiDigitalChannel(this, "RTMoEIO_DigitalInput" + index, device.MetaObject.Name, device.DeviceInfo.Description, o, (int)diOffsetCount, MappingDirection.Input) { IsEasyModeMapping = easyModeLink };
                                                }
                                                else
                                                {
                                                    mapping = new DigitalChannel(this, "RTMoEIO_DigitalInput" + index, device.MetaObject.Name, device.DeviceInfo.Description, o, MappingDirection.Input, false) { IsEasyModeMapping = easyModeLink };
                                                }
                                            }
                                        }
                                    }

                                    break;

                                case "AI":
                                    if (direction == MappingDirection.Output)
                                    {
                                        continue;
                                    }

                                    if (!string.IsNullOrWhiteSpace(index))
                                    {
                                        int o;
                                        if (int.TryParse(index, out o))
                                        {
                                            if (o > 0)
                                            {
                                                // Analog inputs follow the same parsing rules but
                                                // always produce one AnalogChannel, whatever the
                                                // count.
                                                mapping = new AnalogChannel(this, "RTMoEIO_AnalogInput" + index, device.MetaObject.Name, device.DeviceInfo.Description, o, MappingDirection.Input, false) { IsEasyModeMapping = easyModeLink };
                                            }
                                        }
                                    }

                                    break;

                                case "DO":
                                    if (direction == MappingDirection.Input)
                                    {
                                        continue;
                                    }

                                    if (!string.IsNullOrWhiteSpace(index))
                                    {
                                        int o;
                                        if (int.TryParse(index, out o))
                                        {
                                            if (o > 0)
                                            {
                                                if (o > 16)
                                                {
                                                    // Digital outputs use the same grouping into
                                                    // 16-channel blocks as digital inputs.
                                                    double diOffsetCount = o / 16.0;

                                                    if (diOffsetCount - Math.Truncate(diOffsetCount) != 0)
                                                    {
                                                        diOffsetCount = (int)diOffsetCount + 1;
                                                    }

                                                    mapping = new MultiDigitalChannel(this, "RTMoEIO_DigitalOutput" + index, device.MetaObject.Name, device.DeviceInfo.Description, o, (int)diOffsetCount, MappingDirection.Output) { IsEasyModeMapping = easyModeLink };
                                                }
                                                else
                                                {
                                                    mapping = new DigitalChannel(this, "RTMoEIO_DigitalOutput" + index, device.MetaObject.Name, device.DeviceInfo.Description, o, MappingDirection.Output, false) { IsEasyModeMapping = easyModeLink };
                                                }
                                            }
                                        }
                                    }

                                    break;

                                case "AO":
                                    if (direction == MappingDirection.Input)
                                    {
                                        continue;
                                    }

                                    if (!string.IsNullOrWhiteSpace(index))
                                    {
                                        int o;
                                        if (int.TryParse(index, out o))
                                        {
                                            if (o > 0)
                                            {
                                                mapping = new AnalogChannel(this, "RTMoEIO_AnalogOutput" + index, device.MetaObject.Name, device.DeviceInfo.Description, o, MappingDirection.Output, false) { IsEasyModeMapping = easyModeLink };
                                            }
                                        }
                                    }

                                    break;

                                case "Dual":
                                    // The dual flag is set as soon as such a connector is seen,
                                    // even if no mapping is built from it.
                                    isDualChl = true;
                                    string diType = string.Empty;
                                    // Parameter 1005 is optional. When it is missing, the name
                                    // falls back to a pattern built from the channel count;
                                    // otherwise its value is wrapped with a prefix and a direction
                                    // suffix.
                                    diType = conn.HostParameterSet.GetParameter(1005)?.Value ?? string.Empty;

                                    if (direction == MappingDirection.Output)
                                    {
                                        // For outputs, parameter 1004 is read as the count of the
                                        // dual connector's analog output.
                                        string aoIndex = conn.HostParameterSet.GetParameter(1004).Value;

                                        int o;
                                        if (!string.IsNullOrWhiteSpace(aoIndex))
                                        {
                                            if (int.TryParse(aoIndex, out o))
                                            {
                                                if (o > 0)
                                                {
                                                    if (diType == string.Empty)
                                                    {
                                                        diType = "RTMoEIO_DualChl_AO" + aoIndex;
                                                    }
                                                    else
                                                    {
                                                        diType = "RTMoEIO_" + diType + "Output";
                                                    }

                                                    mapping = new AnalogChannel(this, diType, device.MetaObject.Name, device.DeviceInfo.Description, o, MappingDirection.Output, true) { IsEasyModeMapping = easyModeLink };
                                                }
                                            }
                                        }
                                    }
                                    else if (direction == MappingDirection.Input)
                                    {
                                        // For inputs, parameter 1003 is the analog input count,
                                        // while parameter 1004 is the DI count instead.
                                        string aiIndex = conn.HostParameterSet.GetParameter(1003).Value;
                                        int o;
                                        if (!string.IsNullOrWhiteSpace(aiIndex))
                                        {
                                            if (int.TryParse(aiIndex, out o))
                                            {
                                                if (o > 0)
                                                {
                                                    if (diType == string.Empty)
                                                    {
                                                        diType = "RTMoEIO_DualChl_AI" + aiIndex;
                                                    }
                                                    else
                                                    {
                                                        diType = "RTMoEIO_" + diType + "Input";
                                                    }

                                                    mapping = new AnalogChannel(this, diType, device.MetaObject.Name, device.DeviceInfo.Description, o, MappingDirection.Input, true) { IsEasyModeMapping = easyModeLink };
                                                }
                                            }
                                        }

                                        string diIndex = conn.HostParameterSet.GetParameter(1004).Value;
                                        if (!string.IsNullOrWhiteSpace(diIndex))
                                        {
                                            if (int.TryParse(diIndex, out o))
                                            {
                                                if (o > 0)
                                                {
                                                    // The DI count is added to the override, so analog
                                                    // subindexes in the constructor start after it. A DI
                                                    // count of 4 raises the override from 1 to 5.
                                                    // Further dual connectors on the same device add to
                                                    // it again.
                                                    subIndexOverride = subIndexOverride + o;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Dual connectors are skipped for any direction other than
                                        // Input or Output.
                                        continue;
                                    }

                                    break;
                            }

                            if (mapping != null)
                            {
                                // The owner is the device's own GUID, which the constructor uses
                                // to match stored slots to these channels.
                                mapping.OwnerGuid = stub.ObjectGuid;
                                mappings.Add(mapping);
                            }
                        }
                        catch (Exception)
                        {
                            //Ignore any corrupt devices i.e. invalid connector parameters.
                        }
                    }
                }
            }

            return mappings;
        }
    }
}
