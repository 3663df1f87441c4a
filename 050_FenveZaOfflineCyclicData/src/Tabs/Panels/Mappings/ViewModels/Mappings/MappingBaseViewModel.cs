/*
 * Holds the shared state of every mapping row: its type, direction, size and addresses, and its
 * links to a publisher and a subscriber mapping. Publisher and subscriber mappings are either
 * created by the SetNew methods, which fill in their fields, or attached by the SetExisting
 * methods, which read addresses back from them. The mask is stored on the publisher mapping
 * itself. Address strings are built from the menu and parameter indices of the source address for
 * outputs and of the destination address for inputs.
 */
using FenveZa.OfflineCyclicData.Links.Mappings;
using System;

namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Mappings
{
    /// <summary>
    /// Selectable object view model used as the base mapping object.
    /// Maintains a reference to <see cref="IMapping"/> to help populate the model itself as well as allow linking to other mappings.
    /// </summary>
    public abstract class MappingBaseViewModel : SelectableViewModelBase
    {
        /// <summary>
        /// Placeholder shown wherever there is no address or mask to show.
        /// </summary>
        protected const string Dashes = "------";
		
		private string _type;
        private MappingDirection _mappingDirection;
        private bool _canMask;
        private int _size;
        private MappingAddress _sourceAddress;
        private MappingAddress _destinationAddress;
        private Guid _ownerGuid;
        private IMapping _publisherMapping;
        private IMapping _subscriberMapping;

        /// <summary>
        /// Integer division: size 32 gives 1, size 0 gives 0 and size 64 gives 2.
        /// </summary>
        public virtual int RequiredMappings => Size / 32;

        public virtual int Size
        {
            get { return _size; }
            protected set
            {
                if (value == _size) return;
                _size = value;
                OnPropertyChanged(nameof(Size));
            }
        }

        public string Type
        {
            get
            {
                return _type;
            }
            private set
            {
                if (value == _type) return;
                _type = value;
                OnPropertyChanged(nameof(Type));
            }
        }

        public MappingDirection MappingDirection
        {
            get
            {
                return _mappingDirection;
            }
            protected set
            {
                if (value == _mappingDirection) return;
                _mappingDirection = value;
                OnPropertyChanged(nameof(MappingDirection));
            }
        }

        public virtual string Address
        {
            get
            {
                // An unselected mapping shows dashes and never an address.
                return IsSelected ? AddressAsString() : Dashes;
            }
        }

        /// <summary>
        /// Source can index of the CAN mapping.
        /// </summary>
        public virtual MappingAddress SourceAddress
        {
            get { return _sourceAddress; }
            set
            {
                // Boxed struct equality compares both index fields, so the notifications fire only
                // when one of them changes.
                if (Equals(_sourceAddress, value)) return;
                _sourceAddress = value;
                OnPropertyChanged(nameof(SourceAddress));
                // Address is derived from this value, so bindings are told to refresh it too.
                OnPropertyChanged(nameof(Address));
            }
        }

        /// <summary>
        /// Destination index of the CAN mapping.
        /// </summary>
        public virtual MappingAddress DestinationAddress
        {
            get { return _destinationAddress; }
            set
            {
                if (Equals(_destinationAddress, value)) return;
                _destinationAddress = value;
                OnPropertyChanged(nameof(DestinationAddress));
                // Address is derived from this value, so bindings are told to refresh it too.
                OnPropertyChanged(nameof(Address));
            }
        }

        /// <summary>
        /// Used to mask digital channels when pushing out multiple channels.
        /// </summary>
        public virtual uint Mask
        {
            // Without an attached publisher mapping the mask reads 0, and setting it only raises
            // notifications.
            get { return _publisherMapping?.Mask ?? 0; }
            set
            {
                if (_publisherMapping != null)
                {
                    _publisherMapping.Mask = value;
                }
                OnPropertyChanged(nameof(Mask));
                OnPropertyChanged(nameof(MaskString));
            }

        }

        public string MaskString
        {
            get
            {
                if (_publisherMapping == null) return Dashes;

                int mappingChannels = 0;

                // Only digital channel groups have a channel count; any other type stays at 0 and
                // always gets the hex form.
                if (this is DigitalChannel dc) mappingChannels = dc.Channels;

                // A mask that covers exactly the group's channels is shown as "All Channels". For
                // example, 0xFF with 8 channels matches.
                if ((Mask == 0x000F && mappingChannels == 4)
                    || (Mask == 0x00FF && mappingChannels == 8)
                    || (Mask == 0xFFFF && mappingChannels == 16)
                    || (Mask == 0xFFFFFF && mappingChannels == 24)
                    || (Mask == 0xFFFFFFFF && mappingChannels == 32))
                {
                    return "All Channels";
                }

                // A partial mask shows in hex; mask 0x05 with 4 channels gives "0x5".
                return $"0x{Mask:X}";
            }
        }

        public virtual bool CanMask
        {
            get { return _canMask; }
            protected set
            {
                if (value == _canMask) return;
                _canMask = value;
                OnPropertyChanged(nameof(CanMask));
            }
        }

        public virtual Guid OwnerGuid
        {
            get { return _ownerGuid; }
            set
            {
                if (value == _ownerGuid) return;
                _ownerGuid = value;
                OnPropertyChanged(nameof(OwnerGuid));
            }
        }
		
		public override bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }
            set
            {
                base.IsSelected = value;
                // Address depends on selection, so bindings are told to refresh it.
                OnPropertyChanged(nameof(Address));
            }
        }

        public virtual string ExampleAccessString
        {
            get
            {
                var groupmapping = (Parent as MappingBaseViewModel);
                // Builds a dotted path up the parent chain. Device "Drive1", group "DI" and child
                // "Channel0" give "Drive1.DI.Channel0".
                return groupmapping == null ? Parent.Name + "." + Name : groupmapping.ExampleAccessString + "." + Name;
            }
        }

        public virtual Guid BlockId
        {
            get;
            set;
        }

        public virtual bool IsEasyModeMapping { get; set; }

        public virtual bool IsMultipartMapping => false;

        protected MappingBaseViewModel(NamedObjectViewModel parent, string type, string name) : base(name)
        {
            Type = type;
            Parent = parent;
            // Set on the field, so construction raises no Size notification.
            _size = 32;
            ToolTip = new Tooltips.MappingToolTip(this);
            CanRename = false;
        }

        /// <summary>
        /// Does nothing by default. Subclasses raise notifications here for values they derive from
        /// the parent's state.
        /// </summary>
        internal virtual void Refresh()
        {
        }

        internal virtual void SetExisingPublisherMapping(FenveZa.OfflineCyclicData.Links.Mappings.IMapping mapping)
        {
            // Calls Reset on the previously attached mapping before replacing it.
            _publisherMapping?.Reset();
            _publisherMapping = mapping;
            if (_publisherMapping != null && MappingDirection == MappingDirection.Output)
            {
                // For outputs, the attached mapping supplies the source address. Can401 mappings
                // give their CAN index and sub-index, and other mappings give their menu and
                // parameter.
                SourceAddress = MappingAddress.FromMapping(_publisherMapping);
            }
            // Attaching a mapping selects this row, and passing null deselects it.
            IsSelected = (mapping != null);
            // Mask and MaskString read from the publisher mapping, so they change whenever that
            // reference does.
            OnPropertyChanged(nameof(Mask));
            OnPropertyChanged(nameof(MaskString));
            OnPropertyChanged(nameof(Address));
        }

        /// <summary>
        /// Used to create a new mapping on the project tree.
        /// This new mapping is then passed back into the SetExistingMapping method.
        /// </summary>
        internal virtual void SetNewPublisherMapping(IMapping mapping)
        {
            if (mapping != null)
            {
                string name = Name;
                if (Parent is MappingCollection collection)
                {
                    // Children of a collection get the collection name as a prefix, for example
                    // "DI_Channel0". The collections' SetExisting overrides look their children up
                    // by this name.
                    name = collection.Name + "_" + name;
                }
                mapping.IecObjectType = Type;
                mapping.Name = name;
                mapping.Owner = OwnerGuid;
                mapping.Description = Description;
                switch (MappingDirection)
                {
                    case MappingDirection.Input:
                        // The casts keep only the low 16 and 8 bits of the menu and sub-index.
                        mapping.CanIndex = (ushort)SourceAddress.MenuIndex;
                        mapping.CanSubIndex = (byte)SourceAddress.ParamSubIndex;
                        break;
                    case MappingDirection.Output:
                        break;
                }
            }
            // The newly filled mapping is then attached through the same path as an existing one.
            SetExisingPublisherMapping(mapping);
        }

        internal virtual void SetExistingSubscribererMapping(IMapping mapping)
        {
            _subscriberMapping?.Reset();
            _subscriberMapping = mapping;
            if (_subscriberMapping != null)
            {
                switch (MappingDirection)
                {
                    case MappingDirection.Input:
                        // For inputs, the attached subscriber mapping supplies the destination
                        // address. The selection is left as it is.
                        DestinationAddress = MappingAddress.FromMapping(_subscriberMapping);
                        break;
                }
            }
            OnPropertyChanged(nameof(Address));
        }

        internal virtual void SetNewSubscribererMapping(IMapping mapping)
        {
            if (mapping != null)
            {
                mapping.Owner = OwnerGuid;
                mapping.Description = Description;
                switch (MappingDirection)
                {
                    case MappingDirection.Output:
                        // Outputs send to the destination address, so it becomes the subscriber's
                        // CAN index.
                        mapping.CanIndex = (ushort)DestinationAddress.MenuIndex;
                        mapping.CanSubIndex = (byte)DestinationAddress.ParamSubIndex;
                        break;
                    case MappingDirection.Input:
                        break;
                }
            }
            SetExistingSubscribererMapping(mapping);
        }

        protected string AddressAsString()
        {
            if (IsEasyModeMapping)
            {
                return "EasyModeMapping";
            }
            int menuIndex = SourceAddress.MenuIndex;
            int paramIndex = SourceAddress.ParamSubIndex;

            // If we are displaying Subscribed mappings, we instead want the subscribed menu/param indices
            if (MappingDirection == MappingDirection.Input)
            {
                menuIndex = DestinationAddress.MenuIndex;
                paramIndex = DestinationAddress.ParamSubIndex;
            }

            // Menus 70 to 78 are shown with a letter prefix. Menu 72 with parameter 5 gives
            // "_R.P005", and menu 12 with parameter 34 gives "12.034".
            if (menuIndex >= 70 && menuIndex < 79)
            {
                string base_menu = String.Empty;
                switch (menuIndex)
                {
                    case 70: base_menu = "_P"; break;
                    case 71: base_menu = "_Q"; break;
                    case 72: base_menu = "_R"; break;
                    case 73: base_menu = "_S"; break;
                    case 74: base_menu = "_T"; break;
                    case 75: base_menu = "_U"; break;
                    case 76: base_menu = "_V"; break;
                    case 77: base_menu = "_W"; break;
                    case 78: base_menu = "_X"; break;
                    case 79: base_menu = "_Y"; break;
                }

                return $"{base_menu}.P{paramIndex:D3}";
            }
            else
            {
                return $"{menuIndex:D2}.{paramIndex:D3}";
            }
        }
    }

    public struct MappingAddress
    {
        public int MenuIndex { get; private set; }
        public int ParamSubIndex { get; private set; }

        public MappingAddress(int menuIndex, int paramSubIndex)
        {
            // Assigns the whole struct first, because C# requires a struct to be fully assigned
            // before its auto-property setters can be called in its constructor.
            this = new MappingAddress();

            ParamSubIndex = paramSubIndex;
            MenuIndex = menuIndex;
        }

        internal static MappingAddress FromMapping(IMapping mapping)
        {
            // Can401 mappings carry CAN index and sub-index; every other type uses menu and
            // parameter.
            if (mapping.Type == MappingType.Can401)
            {
                return new MappingAddress(mapping.CanIndex, mapping.CanSubIndex);
            }
            else
            {
                return new MappingAddress(mapping.Menu, mapping.Param);
            }
        }
    }
}
