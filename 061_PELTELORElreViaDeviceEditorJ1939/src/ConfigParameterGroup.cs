/*
 * Wraps a J1939 parameter group for the device editor by adding a signal list, optional transmit
 * settings and a lazily built property-grid model. Edits made in the grid reach the fields through
 * PropertyList_PropertyValueChanged, keyed by numeric IDs. The overridden setters push code-side
 * changes back into the grid entries once the grid exists. Whether TxSettings is null decides
 * which entries exist: receive groups get a source address, and transmit groups get priority,
 * destination, mode and cycle time. IoChannels and IoChannelType map the group's type and
 * direction onto I/O channel use.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;
    using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
    using _3S.ElreVia.DeviceObject;
    using System;
    using System.Collections.Generic;

    public class ConfigParameterGroup : ParameterGroup
    {
        /// <summary>
        /// Built on the first read of PropertyList and null until then, so the setters below skip
        /// grid updates until it exists.
        /// </summary>
        private PropertyContainer _PropertyList;
        /// <summary>
        /// Set only while the PropertyList getter refreshes the transmit entries, so the change
        /// handler ignores those writes instead of copying them back into TxSettings.
        /// </summary>
        private bool _bChangedEventsDisabled;
        /// <summary>
        /// The *_ID constants match the numeric keys used when the property entries are built and
        /// in the change handler's switch.
        /// </summary>
        public const uint BYTESIZE_ID = 2;
        /// <summary>
        /// When false, IoChannelType reports None whatever the direction or group type.
        /// </summary>
        public bool bEnabled = true;
        /// <summary>
        /// Controls the visibility of every entry in the transmission category; see
        /// HideTxProperties.
        /// </summary>
        private bool _bHideTxProperties;
        /// <summary>
        /// Shown and edited in the grid only for groups without TxSettings.
        /// </summary>
        private byte _bySourceAddress;
        public const uint CYCLETIMEFACTOR_ID = 6;
        public const uint DESCRIPTION_ID = 4;
        public const uint DESTINATION_ID = 7;
        public const uint NAME_ID = 1;
        public const uint PGN_ID = 0;
        public const uint PRIORITY_ID = 3;
        public const uint SOURCEADDRESS_ID = 8;
        public List<ConfigSignal> SignalList { get; set; }
        public const uint TRANSMISSIONMODE_ID = 5;
        /// <summary>
        /// Non-null marks a transmit group, and it also decides which grid entries are created and
        /// which setters touch the grid.
        /// </summary>
        public TransmissionSettings TxSettings;

        /// <summary>
        /// A transmit group starts in change-of-state mode with cycle time factor 1, while a
        /// receive group leaves TxSettings null.
        /// </summary>
        public ConfigParameterGroup(bool TxPG)
        {
            this.SignalList = new List<ConfigSignal>();
            if (TxPG)
            {
                this.TxSettings = new TransmissionSettings();
                this.TxSettings.eMode = TransmissionMode.CHANGE_OF_STATE;
                this.TxSettings.uiCycleTimeFactor = 1;
            }
        }

        /// <summary>
        /// Copies the name, priority, description, PGN and length from pg and wraps each signal in
        /// a ConfigSignal. For a transmit group the destination defaults to 0xff for broadcast and
        /// 0 otherwise.
        /// </summary>
        public ConfigParameterGroup(bool TxPG, ParameterGroup pg)
        {
            this._sName = pg.sName;
            this._byPriority = pg.byPriority;
            this._sDescription = pg.sDescription;
            this.SignalList = new List<ConfigSignal>();
            foreach (Signal signal in pg.SignalList)
            {
                this.SignalList.Add(new ConfigSignal(signal));
            }
            this._PGN.uiPGN = pg.uiPGN;
            this._usLength = pg.usLength;
            if (TxPG)
            {
                this.TxSettings = new TransmissionSettings();
                this.TxSettings.eMode = TransmissionMode.CHANGE_OF_STATE;
                this.TxSettings.uiCycleTimeFactor = 1;
                if (base.Type == PGType.BROADCAST)
                {
                    this.TxSettings.byDestination = 0xff;
                }
                else
                {
                    this.TxSettings.byDestination = 0;
                }
            }
        }

        /// <summary>
        /// Returns true on the local device for any P2P group or a transmitted broadcast group, and
        /// on a remote device only for a transmitted broadcast group. For example, a broadcast
        /// group received on the local device returns false.
        /// </summary>
        public bool IoChannels(bool bLocalDevice, bool bTxPG)
        {
            if (bLocalDevice)
            {
                if ((bTxPG && (base.Type == PGType.BROADCAST)) || (base.Type == PGType.P2P))
                {
                    return true;
                }
            }
            else if (bTxPG && (base.Type == PGType.BROADCAST))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Direction is seen from the local device: a group it transmits, broadcast or P2P, is an
        /// Output, and a P2P group it receives is an Input. A broadcast transmitted by a remote
        /// device is also an Input. Anything else, or a disabled group, gives None.
        /// </summary>
        public ChannelType IoChannelType(bool bLocalDevice, bool bTxPG)
        {
            if (!this.bEnabled)
            {
                return ChannelType.None;
            }
            if (bLocalDevice)
            {
                if (bTxPG && ((base.Type == PGType.BROADCAST) || (base.Type == PGType.P2P)))
                {
                    return ChannelType.Output;
                }
                if (!bTxPG && (base.Type == PGType.P2P))
                {
                    return ChannelType.Input;
                }
            }
            else if (bTxPG && (base.Type == PGType.BROADCAST))
            {
                return ChannelType.Input;
            }
            return ChannelType.None;
        }

        /// <summary>
        /// The General category holds PGN, name, description and length, plus the source address
        /// only for receive groups. Transmission category entries are created only when TxSettings
        /// is set.
        /// </summary>
        private void InitializeProperties()
        {
            this._PropertyList = new PropertyContainer();
            this._PropertyList.PropertyValueChanged += new PropertyValueChangedHandler(this.PropertyList_PropertyValueChanged);
            GenericCustomProperty item = new GenericCustomProperty(0, Strings.PGN, Strings.PGNDescription, Strings.GeneralCategory, this.uiPGN, typeof(uint));
            // The PGN is limited to 0..0x3ffff.
            item.SetRange(0, 0x3ffff);
            this._PropertyList.Add(item);
            StringCustomProperty property2 = new StringCustomProperty(1, Strings.Name, Strings.PGNameDescription, Strings.GeneralCategory, this.sName);
            this._PropertyList.Add(property2);
            property2 = new StringCustomProperty(4, Strings.Description, Strings.DescriptionDescription, Strings.GeneralCategory, this.sDescription);
            property2.MultLineEditor = true;
            this._PropertyList.Add(property2);
            item = new GenericCustomProperty(2, Strings.LengthBytes, Strings.ByteSizeDescription, Strings.GeneralCategory, this.usLength, typeof(ushort));
            // Length in bytes must lie in 1..0x6f9.
            item.SetRange(1, 0x6f9);
            this._PropertyList.Add(item);
            if (this.TxSettings == null)
            {
                item = new GenericCustomProperty(8, Strings.SourceAddress, Strings.SourceAddressDescription, Strings.GeneralCategory, this.SourceAddress, typeof(byte));
                item.SetRange(0, 0xfd);
                this._PropertyList.Add(item);
            }
            if (this.TxSettings != null)
            {
                item = new GenericCustomProperty(3, Strings.Priority, Strings.PriorityDescription, Strings.TransmissionCategory, this.byPriority, typeof(byte));
                item.SetRange(0, 7);
                this._PropertyList.Add(item);
                item = new GenericCustomProperty(7, Strings.DestinationAddress, Strings.DestinationAddressDescription, Strings.TransmissionCategory, this.TxSettings.byDestination, typeof(byte));
                item.SetRange(0, 0xff);
                // Destination is editable only for P2P groups; broadcast groups keep the
                // destination assigned by the constructor or by the uiPGN setter.
                item.IsReadOnly = base.Type != PGType.P2P;
                this._PropertyList.Add(item);
                property2 = new StringCustomProperty(5, Strings.TransmissionMode, Strings.TransmissionModeDescription, Strings.TransmissionCategory, this.TxSettings.TransmissionModeString);
                // Offers four localized mode strings as choices; the handler writes the chosen
                // text through TransmissionModeString and then reads eMode.
                property2.SetDropDownStyle(new string[] { Strings.TransmissionModeCoS, Strings.TransmissionModeCyclic, Strings.TransmissionModeOnRequest, Strings.TransmissionModeTriggered }, false);
                this._PropertyList.Add(property2);
                item = new GenericCustomProperty(6, Strings.CycleTimeFactor, Strings.CycleTimeFactorDescription, Strings.TransmissionCategory, this.TxSettings.uiCycleTimeFactor, typeof(uint));
                // The cycle time factor is editable only in cyclic mode.
                if (this.TxSettings.eMode != TransmissionMode.CYCLIC)
                {
                    item.IsReadOnly = true;
                }
                this._PropertyList.Add(item);
            }
        }

        /// <summary>
        /// Copies an edited grid value into the matching field by key; each cast assumes the
        /// entry's Value keeps the type the entry was created with.
        /// </summary>
        private void PropertyList_PropertyValueChanged(object sender, PropertyValueChangedArgs e)
        {
            CustomProperty changedProperty = e.ChangedProperty;
            if (!this._bChangedEventsDisabled)
            {
                switch (changedProperty.Key)
                {
                    case 0:
                        this._PGN.uiPGN = (uint) changedProperty.Value;
                        break;

                    case 1:
                        this._sName = (string) changedProperty.Value;
                        break;

                    case 2:
                        this._usLength = (ushort) changedProperty.Value;
                        break;

                    case 3:
                        this._byPriority = (byte) changedProperty.Value;
                        break;

                    case 4:
                        this._sDescription = (string) changedProperty.Value;
                        break;

                    case 5:
                        this.TxSettings.TransmissionModeString = (string) changedProperty.Value;
                        // A mode change re-evaluates whether the cycle time factor may be edited:
                        // choosing cyclic unlocks it, and any other mode locks it again.
                        this.PropertyList[6].IsReadOnly = this.TxSettings.eMode != TransmissionMode.CYCLIC;
                        break;

                    case 6:
                        this.TxSettings.uiCycleTimeFactor = (uint) changedProperty.Value;
                        break;

                    case 7:
                        this.TxSettings.byDestination = (byte) changedProperty.Value;
                        break;

                    case 8:
                        this._bySourceAddress = (byte) changedProperty.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the grid on first access, then on every read refreshes the transmit entries from
        /// TxSettings, which can be changed directly without going through the grid.
        /// </summary>
        public PropertyContainer PropertyList
        {
            get
            {
                if (this._PropertyList == null)
                {
                    this.InitializeProperties();
                }
                this._bChangedEventsDisabled = true;
                if (this.TxSettings != null)
                {
                    this._PropertyList[5].Value = this.TxSettings.TransmissionModeString;
                    this._PropertyList[6].Value = this.TxSettings.uiCycleTimeFactor;
                    this._PropertyList[7].Value = this.TxSettings.byDestination;
                    this._PropertyList[6].IsReadOnly = this.TxSettings.eMode != TransmissionMode.CYCLIC;
                }
                this._bChangedEventsDisabled = false;
                return this._PropertyList;
            }
        }

        /// <summary>
        /// Updates the grid entry if present, then stores the PGN. For a transmit broadcast group
        /// the destination is forced to 0xff in both TxSettings and the grid.
        /// </summary>
        public override uint uiPGN
        {
            get
            {
                return base.uiPGN;
            }
            set
            {
                if (this._PropertyList != null)
                {
                    this._PropertyList[0].Value = value;
                }
                base.uiPGN = value;
                // Type is read only after the new PGN has been stored.
                if ((this.TxSettings != null) && (base.Type == PGType.BROADCAST))
                {
                    this.TxSettings.byDestination = 0xff;
                    if (this._PropertyList != null)
                    {
                        this._PropertyList[7].Value = (byte) 0xff;
                    }
                }
            }
        }

        public byte SourceAddress
        {
            get
            {
                return this._bySourceAddress;
            }
            set
            {
                // The source address entry exists only for receive groups, so the grid is touched
                // only when TxSettings is null.
                if ((this._PropertyList != null) && (this.TxSettings == null))
                {
                    this._PropertyList[8].Value = value;
                }
                this._bySourceAddress = value;
            }
        }

        /// <summary>
        /// Like the other overridden setters, this updates the grid entry first when it exists,
        /// then the base value.
        /// </summary>
        public override string sName
        {
            get
            {
                return base.sName;
            }
            set
            {
                if (this._PropertyList != null)
                {
                    this._PropertyList[1].Value = value;
                }
                base.sName = value;
            }
        }

        public override string sDescription
        {
            get
            {
                return base.sDescription;
            }
            set
            {
                if (this._PropertyList != null)
                {
                    this._PropertyList[4].Value = value;
                }
                base.sDescription = value;
            }
        }

        public override ushort usLength
        {
            get
            {
                return base.usLength;
            }
            set
            {
                if (this._PropertyList != null)
                {
                    this._PropertyList[2].Value = value;
                }
                base.usLength = value;
            }
        }

        public override byte byPriority
        {
            get
            {
                return base.byPriority;
            }
            set
            {
                // The priority entry exists only for transmit groups, hence the extra TxSettings
                // check.
                if ((this._PropertyList != null) && (this.TxSettings != null))
                {
                    this._PropertyList[3].Value = value;
                }
                base.byPriority = value;
            }
        }

        public bool HideTxProperties
        {
            get
            {
                return this._bHideTxProperties;
            }
            set
            {
                if (value != this._bHideTxProperties)
                {
                    this._bHideTxProperties = value;
                    // Reading PropertyList here builds the grid if needed, so hiding also applies
                    // to a grid not yet shown; the entries are walked only when the flag actually
                    // changes.
                    foreach (CustomProperty property in this.PropertyList.Values)
                    {
                        if (property.Category == Strings.TransmissionCategory)
                        {
                            property.IsVisible = !this._bHideTxProperties;
                        }
                    }
                }
            }
        }
    }
}
