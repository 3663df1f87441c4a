namespace FenveZa.ElreVia.Comms.AutoAddress
{
    using System;
    using System.Linq;
    using System.Net;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.Core.Online;
    using _3S.ElreVia.DeviceObject;
    using FenveZa.ElreVia.Comms.Address;
    using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
    using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Slots;
    using FenveZa.CommsServer;
    using FenveZa.MachineControlStudio.Common.Guids;
    using FenveZa.MachineControlStudio.Common.Helpers;

    /// <summary>
    /// Default auto address operator for controllers.
    /// Enumerates and increments controller IP and RTU addresses.
    /// Sets slot addresses based on parent controller address.
    /// </summary>
    [TypeGuid("{C6F947A3-C896-460A-89E6-992D8E51D018}")]
    [SystemInterface("FenveZa.ElreVia.Comms.Address.IAutoAddressHelper")]
    internal class AutoAddressDeviceListener : IAutoAddressHelper
    {
        #region Private Properties

        /// <summary>
        /// The Interface ID used by Internal-FFMs, which have to be excluded from auto addressing
        /// </summary>
        private const string InternalFactoryFitConnectorInterface = "FenveZa.OptionModule.InternalFFM";

        /// <summary>
        /// True when OnSystemInstancesInitialized is called
        /// so that it's not invoked multiple times
        /// </summary>
        private bool _isInitialised;

        /// <summary>
        /// The CTGateway Guid, required to assign a new device
        /// to the correct gateway
        /// </summary>
        private static Guid _gatewayGuid;
        #endregion

        #region Private Static Properties

        /// <summary>
        /// Gets a value indicating whether the ElreVia System Instamces are ready (OK to get object/device manager etc.)
        /// </summary>
        private static bool SystemInstancesReady
        {
            get
            {
                // Both managers must exist before the ObjectAdded and DevicePlugged handlers can
                // be attached in Init.
                return CoreHelper.IsObjectManagerAvailable() && CoreHelper.IsDeviceManagerAvailable();
            }
        }

        /// <summary>
        /// Gets the Guid of the CT gateway
        /// </summary>
        private static Guid CTGateway
        {
            get
            {
                // The lookup is cached in a static field after the first match and shared by all
                // instances. If no gateway uses the driver, the field stays Empty and the search
                // runs again on every read.
                if (_gatewayGuid == Guid.Empty)
                {
                    foreach (IGateway gateway in SystemInstances.OnlineMgr.GetGateways())
                    {
                        if (gateway.DriverGuid == ObjectGuids.Mcs.GatewayDriver)
                        {
                            _gatewayGuid = gateway.GatewayGuid;
                            break;
                        }
                    }
                }

                return _gatewayGuid;
            }
        }
        #endregion

        #region Public Properties

        public IPAddress DefaultIpAddress
        {
            get
            {
                // The Ethernet address used when no Modbus TCP device exists yet in the project.
                return IPAddress.Parse("192.168.1.100");
            }
        }
        #endregion

        #region Public Methods

        public IPAddress ConvertToIpAddress(CommsAddress address)
        {
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }

            // PrimaryAddressAsString may be wrapped in parentheses, which are trimmed before
            // parsing. A string that is not a valid IP makes IPAddress.Parse throw
            // FormatException.
            return IPAddress.Parse(address.PrimaryAddressAsString.Trim('(', ')'));
        }

        public CommsAddress ConvertToCommsAddress(IPAddress address, int slot)
        {
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }

            // Option 0 is used for a top-level device, and a slot number is used for a slot below
            // it.
            return CommsAddress.CreateIPAddressWithOption(address.ToString(), slot);
        }
        #endregion

        #region Private Static Properties

        /// <summary>
        /// Gets the Object Manager instance for the system
        /// </summary>
        private static IObjectManager15 ObjMrg
        {
            get
            {
                return SystemInstances.ObjectMgr as IObjectManager15;
            }
        }

        /// <summary>
        /// Gets the Device Interpreter instance for the system
        /// </summary>
        private static ICTDeviceInterpreter DeviceInterpreter
        {
            get
            {
                return CoreHelper.GetSystemInstance<ICTDeviceInterpreter>();
            }
        }

        /// <summary>
        /// Gets the Device Manager instance for the system
        /// </summary>
        private static IDeviceManager DeviceManager
        {
            get
            {
                return CoreHelper.GetSystemInstance<IDeviceManager>();

            }
        }
        #endregion

        #region Public Constructor

        /// <summary>
        /// Constructs an instance of an AutoAddressDeviceListener
        /// </summary>
        public AutoAddressDeviceListener()
        {
            ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated += OnSystemInstanceCreated;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Initialise the object when all system instances are created
        /// </summary>
        private void OnSystemInstanceCreated(object sender, EventArgs e)
        {
            // SystemInstanceCreated fires once per created instance. The handler detaches only
            // after both managers are ready, so earlier events are ignored.
            if (SystemInstancesReady)
            {
                Init();
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated -= OnSystemInstanceCreated;
            }
        }

        /// <summary>
        /// Called when a new device is plugged
        /// </summary>
        private void OnDevicePlugged(object sender, DeviceEventArgs e)
        {
            if (e.DeviceIdentification == null)
            {
                return;
            }

            // Plugged devices take the plain axis-node check. The product-code exclusion is
            // applied only on the object-added path.
            if (DeviceInterpreter.GetCTProgramImageType(e.DeviceIdentification) == CTProgramImageType.T_AXIS_NODE)
            {
                this.SetSlotAddress(e.ProjectHandle, e.ObjectGuid);
            }
        }

        /// <summary>
        /// Called when a new object is added to the projects
        /// </summary>
        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            ObjectAddedEventArgs eAdded = e as ObjectAddedEventArgs;
            if (eAdded != null)
            {
                bool set = false;
                IMetaObjectStub metaObjectStub = ObjMrg.GetMetaObjectStub(eAdded.ProjectHandle, eAdded.ObjectGuid);
                // The stub is checked first, so an object is only checked out for modification
                // when it is a device.
                if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    IMetaObject metaObject = ObjMrg.GetObjectToModify(eAdded.ProjectHandle, eAdded.ObjectGuid);
                    try
                    {
                        IDeviceObject device = metaObject.Object as IDeviceObject;
                        if (device != null)
                        {
                            if (IsAutoAddressTopDevice(device))
                            {
                                // The gateway is set before the address, so the new top device
                                // joins the same gateway the address scan assumes.
                                device.CommunicationSettings.Gateway = CTGateway;
                                device.CommunicationSettings.Address = this.GetNextAddress(device);
                            }
                            else
                            {
                                // Slot addressing has to wait until the finally block has released
                                // this object, because SetSlotAddress checks out the same object
                                // for modification again.
                                set = IsAutoAddressMCiCheckDev(device);
                            }
                        }
                    }
                    finally
                    {
                        // Every object taken with GetObjectToModify must be handed back through
                        // SetObject, even when addressing throws, or the object stays checked out.
                        ObjMrg.SetObject(metaObject, true, this);
                    }
                }

                // Top devices never set this flag. Only slot modules that pass the product-code
                // filter get a slot address.
                if (set)
                {
                    this.SetSlotAddress(eAdded.ProjectHandle, eAdded.ObjectGuid);
                }
            }
        }

        /// <summary>
        /// Initialises the listener instance against the object and device managers
        /// </summary>
        private void Init()
        {
            // This guard prevents double subscription, which would assign addresses twice for each
            // event.
            if (!_isInitialised)
            {
                _isInitialised = true;
                ObjMrg.ObjectAdded += new ObjectEventHandler(this.OnObjectAdded);
                DeviceManager.DevicePlugged += new DeviceEventHandler(this.OnDevicePlugged);
            }
        }

        /// <summary>
        /// Return the next available auto-increment CT device address
        /// </summary>
        /// <param name="device">The parent controller to have an address asssigned</param>
        /// <returns>A CT device address representing the next available address on gateway for the given controller</returns>
        public ICTDeviceAddress GetNextAddress(IDeviceObject device)
        {
            int projectHandle = device.MetaObject.ProjectHandle;
            Guid[] objIds = ObjMrg.GetAllObjects(projectHandle);
            IPAddress nextAddr = null;
            int modbusSlave = 1;
            bool ethernet = DeviceHelper.IsEthernetDevice(device);
            Protocol protocol = null;
            foreach (Guid objId in objIds)
            {
                IMetaObjectStub metaObjectStub = ObjMrg.GetMetaObjectStub(projectHandle, objId);
                if (metaObjectStub != null && typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    IDeviceObject existingDevice = ObjMrg.GetObjectToRead(projectHandle, objId).Object as IDeviceObject;
                    if (existingDevice != null)
                    {
                        if (IsAutoAddressTopDevice(existingDevice) || IsNonProgrammableTopDevice(existingDevice))
                        {
                            // A non-programmable host holds its address on an addressing child, so
                            // it is read from there. existingOnly keeps this scan from creating
                            // addresses while it enumerates the project.
                            ICTDeviceAddress existingDeviceAddress = IsNonProgrammableTopDevice(existingDevice) ? this.GetNonProgrammableHostAddress(existingDevice, null, true) : existingDevice.CommunicationSettings.Address as ICTDeviceAddress;

                            if (existingDeviceAddress != null)
                            {
                                // Only devices on the same transport as the new device count.
                                // Ethernet devices compare only Modbus TCP peers, and serial
                                // devices compare only Modbus RTU peers.
                                if (ethernet && existingDeviceAddress.Protocol == Protocol.T_PROTOCOL.ModbusTcp)
                                {
                                    IPAddress existingIpAddr = ConvertToIpAddress(existingDeviceAddress.CreateCommsAddress());
                                    // Compare is a helper whose ordering is not shown here. A
                                    // result of zero or more means the existing address does not
                                    // sit below the current candidate.
                                    if (nextAddr == null || existingIpAddr.Compare(nextAddr) >= 0)
                                    {
                                        nextAddr = Increment(existingIpAddr);
                                        // The protocol settings of the device that set the maximum
                                        // are copied onto the new device, so it matches its
                                        // neighbours.
                                        protocol = existingDeviceAddress.CreateCommsProtocol();
                                    }
                                }
                                else if (!ethernet && existingDeviceAddress.Protocol == Protocol.T_PROTOCOL.ModbusRtu)
                                {
                                    int existingSlave = existingDeviceAddress.CreateCommsAddress().PrimaryAddressAsInteger;
                                    // The RTU slave count starts at 1, so an empty project gets
                                    // slave 1. Existing slaves 1 and 4 give 5, which means gaps
                                    // are never filled.
                                    if (existingSlave >= modbusSlave)
                                    {
                                        modbusSlave = existingSlave + 1;
                                        protocol = existingDeviceAddress.CreateCommsProtocol();
                                    }
                                }
                            }
                        }
                    }
                }
            }

            ICTDeviceAddress address = CreateAddress();

            CommsAddress comms;

            if (ethernet)
            {
                // With no TCP peer in the project, the first Ethernet device gets the fixed
                // default address.
                if (nextAddr == null)
                {
                    nextAddr = DefaultIpAddress;
                }

                // Any copied protocol must be of the matching type. If none was found, a default
                // is used.
                if (protocol == null || protocol.Value != Protocol.T_PROTOCOL.ModbusTcp)
                {
                    protocol = Protocol.EthernetProtocol();
                }

                // Top-level devices always use option 0. Slots use option 0 to 7 under the same
                // IP.
                comms = CommsAddress.CreateIPAddressWithOption(nextAddr, 0);
            }
            else
            {
                if (protocol == null || protocol.Value != Protocol.T_PROTOCOL.ModbusRtu)
                {
                    protocol = Protocol.DefaultRTUProtocol();
                }

                comms = CommsAddress.CreateRTUAddress(modbusSlave);
            }

            address.SetCTAddress(comms, protocol);

            return address;
        }

        /// <summary>
        /// Updates the slot address to the next available slot number on the parent drive
        /// </summary>
        /// <param name="projectHandle">The object manager reference for the meta object</param>
        /// <param name="objectGuid">The ID of the meta object representing the slot</param>
        public void SetSlotAddress(int projectHandle, Guid objectGuid)
        {
            IMetaObject meta = ObjMrg.GetObjectToRead(projectHandle, objectGuid);
            IDeviceObject parent = ObjMrg.GetObjectToRead(projectHandle, meta.ParentObjectGuid).Object as IDeviceObject;

            if (parent != null)
            {
                // Under a non-programmable parent with no addressed child yet, a new address is
                // generated from this slot, because existingOnly is false here.
                ICTDeviceAddress parentAddress = IsNonProgrammableTopDevice(parent) ? this.GetNonProgrammableHostAddress(parent, meta) : parent.CommunicationSettings.Address as ICTDeviceAddress;
                if (parentAddress != null)
                {
                    this.SetSlotAddress(projectHandle, objectGuid, parentAddress);
                }
            }
        }

        /// <summary>
        /// Sets the address of the meta object representing a slot
        /// </summary>
        public void SetSlotAddress(int projectHandle, Guid objectGuid, ICTDeviceAddress parentAddress)
        {
            IMetaObject meta = ObjMrg.GetObjectToModify(projectHandle, objectGuid);
            try
            {
                IDeviceObject parent = ObjMrg.GetObjectToRead(projectHandle, meta.ParentObjectGuid).Object as IDeviceObject;

                if (parent != null)
                {
                    ICTDeviceAddress newParentAddress = parentAddress;

                    // The slot takes the parent's gateway as it is, so it sits on the same route
                    // as its controller.
                    Guid gateway = parent.CommunicationSettings.Gateway;

                    // use parent address to calc new IP address (slot number range 0-7)
                    // Defaulting to slot 0 might cause duplicate address conflicts with another device in configuration
                    if (newParentAddress != null)
                    {
                        int slotNumber = SlotNumberHelperEx.SlotNumber(meta);

                        CommsAddress addr = newParentAddress.Protocol == Protocol.T_PROTOCOL.ModbusTcp
                            ? CommsAddress.CreateIPAddressWithOption(newParentAddress.CreateCommsAddress().PrimaryAddressAsString, slotNumber)
                            : CommsAddress.CreateRTUAddressWithOption(newParentAddress.CreateCommsAddress().PrimaryAddressAsInteger, slotNumber);

                        IDeviceObject device = meta.Object as IDeviceObject;
                        if (device != null)
                        {
                            ICTDeviceAddress address = CreateAddress();
                            if (address != null)
                            {
                                address.SetCTAddress(addr, newParentAddress.CreateCommsProtocol());
                            }

                            // If CreateAddress returned null, the device address is cleared rather
                            // than left unchanged.
                            device.CommunicationSettings.Address = address;
                            device.CommunicationSettings.Gateway = gateway;
                        }
                    }
                }
            }
            finally
            {
                ObjMrg.SetObject(meta, true, this);
            }
        }

        /// <summary>
        /// Updates the ethernet address of the drive that the 'm' module is plugged into.
        /// </summary>
        /// <param name="projectHandle">The project handle containing the objects</param>
        /// <param name="slotDeviceId">The guid of the slot in question</param>
        /// <param name="slotAddress">The address to assign to the drive</param>
        public void SetParentDriveAddress(int projectHandle, Guid slotDeviceId, ICTDeviceAddress slotAddress)
        {
            IDeviceObject parentObj = ProjectHelper.FindObjectAbove<IDeviceObject>(slotDeviceId);

            // Only Ethernet parents are updated. Serial parents and a missing parent are left
            // alone.
            if (parentObj != null && DeviceHelper.IsEthernetDevice(parentObj))
            {
                IMetaObject parentMetaObject = null;
                try
                {
                    parentMetaObject = ObjMrg.GetObjectToModify(projectHandle, parentObj.MetaObject.ObjectGuid);

                    if (parentMetaObject != null)
                    {
                        if (parentMetaObject.Object is IDeviceObject parentDevice)
                        {
                            // The parent drive takes the slot's IP with option 0, which reverses
                            // the parent-to-slot derivation.
                            CommsAddress parentNewAddr = CommsAddress.CreateIPAddressWithOption(slotAddress.CreateCommsAddress().PrimaryAddressAsString, 0);

                            ICTDeviceAddress parentAddr = CreateAddress();
                            if (parentAddr != null)
                            {
                                parentAddr.SetCTAddress(parentNewAddr, slotAddress.CreateCommsProtocol());
                            }

                            parentDevice.CommunicationSettings.Address = parentAddr;
                        }
                    }
                }
                finally
                {
                    if (parentMetaObject != null)
                    {
                        // The object is released even if the update fails. IsToModify decides
                        // whether the changes are committed.
                        ObjMrg.SetObject(parentMetaObject, parentMetaObject.IsToModify, null);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if the device is a top level controller device or a coupler.
        /// </summary>
        /// <param name="device">The device to test</param>
        /// <returns>True if the device is a 'TopDevice' category device or a coupler.</returns>
        private static bool IsAutoAddressTopDevice(IDeviceObject device)
        {
            return DeviceInterpreter.GetCTProgramImageType(device) == CTProgramImageType.T_TOP_DEVICE
                || DeviceTypeHelper.IsCoupler(device);
        }

        /// <summary>
        /// Returns true when the device is a non-programmable module
        /// such as an anybus.
        /// </summary>
        /// <param name="device">The device under test</param>
        /// <returns>True when the device is non-programmable</returns>
        private static bool IsNonProgrammableTopDevice(IDeviceObject device)
        {
            return DeviceHelper.DeviceInterpreter.GetCTProgramImageType(device) == CTProgramImageType.T_NON_PROGRAMMABLE;
        }

        /// <summary>
        /// Returns true if the device is an AxisSlot category device (e.g. M-Type drive slot option).
        /// </summary>
        /// <param name="device">The device to test</param>
        /// <returns>True if the device is an 'AxisSlot' category device</returns>
        private static bool IsAutoAddressMCi(IDeviceObject device)
        {
            return DeviceInterpreter.GetCTProgramImageType(device) == CTProgramImageType.T_AXIS_NODE;
        }

        /// <summary>
        /// Returns true if the device is an AxisSlot category device (excluding
        /// Device with Type 4096 (IODevice) and Id 1060 500-510, which would
        /// be an internal FFM or programmable Ethercat slave)
        /// </summary>
        /// <param name="device">The device to test</param>
        /// <returns>True if the device is an 'AxisSlot' category device excluding ICKs</returns>
        private static bool IsAutoAddressMCiCheckDev(IDeviceObject device)
        {
            // Device is an internal FFM connector or programmable Ethercat slave, these must
            // not be have auto-addressing of the slave (parent) performed
            if (device.DeviceIdentification.Type == 0x1000 /* CmpDeviceIdentType.TYPE_IODEVICE */)
            {
                string[] idParts = device.DeviceIdentification.Id.Split(' ');
                if (idParts.Length == 2)
                {
                    if (idParts[0] == "1060")       // Vendor ID
                    {
                        if (int.TryParse(idParts[1], out int prodCode))
                        {
                            if (prodCode >= 500 && prodCode <= 510)     // 1060 0500-0510 are the ICKs
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            return IsAutoAddressMCi(device);
        }

        /// <summary>
        /// Creates a default address object
        /// </summary>
        /// <returns>An instance of an ICTDeviceAddress</returns>
        private static ICTDeviceAddress CreateAddress()
        {
            return ComponentManager.Singleton.CreateInstance<ICTDeviceAddress>(ObjectGuids.Mcs.DeviceAddress);
        }

        /// <summary>
        /// Increments the IP Address by one
        /// </summary>
        /// <param name="address">The source IP address</param>
        /// <returns>The source IP address incremented by 1</returns>
        private static IPAddress Increment(IPAddress address)
        {
            byte[] array = address.GetAddressBytes();

            for (int i = array.Length - 1; i >= 0; i--)
            {
                if (array[i] == 255)
                {
                    array[i] = 0;
                }
                else
                {
                    array[i]++;
                    return new IPAddress(array);
                }
            }

            // Only reached when every byte was 255. The bytes are all zero by then, but the
            // unchanged source address is returned rather than wrapping to all zeros.
            return address;
        }

        /// <summary>
        /// Retrieves the existing address of the given non-programmable host
        /// </summary>
        /// <param name="nonProgHost">The non-programmable host device</param>
        /// <param name="slotDeviceMeta">A meta object (part of the given host) for which to increment its slot address by 1
        /// Provide NULL to just get the existing address of the host, or no new address if none exists</param>
        /// <param name="existingOnly">If true, and the host has no existing address, NULL will be returned.
        /// If false, and the host has no existing address, one will be generated.</param>
        /// <returns>The address (or null)</returns>
        private ICTDeviceAddress GetNonProgrammableHostAddress(IDeviceObject nonProgHost, IMetaObject slotDeviceMeta, bool existingOnly = false)
        {
            // Check the device children of the host, to see if any are an addressing interface
            foreach (IDeviceObject child in ProjectHelper.FindAllObjectsBelow<IDeviceObject>(nonProgHost))
            {
                if (child.CommunicationSettings?.Address is IDeviceAddress addressInterface)
                {
                    return addressInterface as ICTDeviceAddress;
                }
            }

            // The non-programmable doesn't have a child with an address defined yet.
            // Return null if we don't want to create one, otherwise create one
            if (!existingOnly)
            {
                // Create a new child address, as if it were any other device below the given parent
                if (slotDeviceMeta?.Object is IDeviceObject deviceObj)
                {
                    // NOTE: we don't attempt to avoid clash with address specified by other slots below this non-programmable,
                    //       since this is never going to happen with the typical design allowing a single option slot under the host
                    return this.GetNextAddress(deviceObj);
                }
            }

            return null;
        }
        #endregion
    }
}
