/*
 * Holds the settings of a real-time link device that sits under a device with an RT Ethernet
 * connector: interface address, gateway mode, VLAN, sync master preference, timing thresholds and
 * clock domain. Settings are persisted through the storage attributes, and most setters raise a
 * property change only when the value actually differs. GenerateDeviceCrc32 packs these settings
 * into one CRC. GetLanguageModel writes that CRC as the initial value of a global variable in a
 * generated global interface for the owning application, so any settings change alters the
 * generated declaration text. Address and Protocol climb the device tree to the first ancestor
 * that allows direct communication.
 */
using DefaultUniqueIdGenerator = _3S.ElreVia.Core.Objects.DefaultUniqueIdGenerator;
using _3S.ElreVia;
using System;
using System.Linq;
using System.Net;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.LanguageModel;
using FenveZa.ElreVia.Comms;
using FenveZa.ElreVia.Plugins.Common.Generic;
using FenveZa.CommsServer;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.Utils;
using FenveZa.OfflineCyclicData;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using System.Globalization;
using System.IO;
using System.Xml;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.PlcLogicObject;
using FenveZa.OfflineCyclicData.BaseData;
using FenveZa.OfflineCyclicData.Links;
using ICyclicLink = FenveZa.OfflineCyclicData.Links.ICyclicLink;

namespace FenveZa.OfflineCyclicData.Devices
{
    [TypeGuid("{84708C70-FEA3-45F3-8DAF-7F69C94A2D72}"), StorageVersion("1.3.90.4")]
    public class LinkDevice : CTGenericObject2, ILinkDevice, ILanguageModelProvider
    {
        #region Change Detection

        /// <summary>
        /// Used both as the name of the generated global interface and as the signature name looked
        /// up in GetChangeDetectPouGuid; the two must match for an existing interface id to be
        /// found and reused.
        /// </summary>
        private const string ChangeDetectionIdentifier = "LinkDeviceChangeDetection";

        #endregion

        #region Fields

        /// <summary>
        /// Stored as text under the RtInterfaceAddress name; the property getter parses it back and
        /// falls back to IPAddress.Any when the text is null or not a valid address.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Copy), StorageVersion("1.3.90.4"), DefaultSerialization(nameof(RtInterfaceAddress))]
        private string _ipAddressStr;

        /// <summary>
        /// Raw user setting only; the Enabled getter may also require the Ethernet sibling device
        /// to be enabled.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Copy), StorageVersion("1.3.91.5"), DefaultSerialization(nameof(Enabled))]
        private bool _enabled;

        private GatewayMode _gatewayMode;
        private bool _vlanEnabled;
        private PreferredSyncMaster _preferedSyncMaster;
        private uint _syncStableWindow;
        private uint _jitterThreshold;
        private byte _masterClockDomain;
        /// <summary>
        /// Created on the first DeviceCapabilities read and cached after that.
        /// </summary>
        private ILinkDeviceCapabilities _capabilities;

        /// <summary>
        /// Deep duplication gives every copied LinkDevice its own generator instead of a shared
        /// one.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep), StorageVersion("1.3.90.4")]
        private IUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

        #endregion

        #region Ctor

        /// <summary>
        /// Defaults are the any-address, Switch gateway mode, AllowMaster, a stable window of 20
        /// and a jitter threshold of 1000; VLAN, Enabled and clock domain keep their field defaults
        /// of false and 0.
        /// </summary>
        public LinkDevice()
        {
            this.RtInterfaceAddress = IPAddress.Any;
            this.GatewayMode = GatewayMode.Switch;
            this.PreferedSyncMaster = PreferredSyncMaster.AllowMaster;

            this.SyncStableWindow = 20;
            this.JitterThreshold = 1000;
        }

        #endregion

        public bool Enabled
        {
            // The result depends on tree position as well as the stored flag: under an Ethernet
            // device both this flag and EthernetEnabled must be true, otherwise only the flag
            // counts.
            get
            {

                //we have to be subscribe to the LinkDevice enabled AND the parent ethernet being enabled
                //either one in a disabled state will prevent us from publishing / subscribing.
                if (DeviceHelper.IsEthernetDevice(this.FindObjectAbove<IDeviceObject>()))
                {
                    return this.EthernetEnabled && this._enabled;
                }
                return this._enabled;
            }
            set
            {
                // Skipping equal values avoids a change notification; note the setter only writes
                // the raw flag, so after setting true the getter can still return false.
                if (value.Equals(this._enabled))
                {
                    return;
                }
                this._enabled = value;
                this.OnPropertyChanged("Enabled");
            }
        }

        public bool EthernetEnabled
        {
            get
            {
                // Looks at every device below the parent and takes the first with identification
                // type 0x6E; the result is true only if such a device exists and its Disable is
                // false, and false when none is found or the lookup returns null.
                return
                    this.GetParentToRead<IDeviceObject>()
                        .FindAllObjectsBelow<IDeviceObject>()
                        ?.FirstOrDefault(sib => sib.DeviceIdentification.Type == 0x6E)?.Disable == false;
            }
        }

        public CommsAddress Address
        {
            // Walks upward from the parent device; ancestors that do not allow direct
            // communication, or whose address is not an ICTDeviceAddress, are skipped. For
            // example, with a module under a controller where only the controller allows direct
            // communication, the controller's address is returned. Null when no ancestor
            // qualifies.
            get
            {
                IDeviceObject parentDevice = this.GetParentToRead<IDeviceObject>();
                while (parentDevice != null)
                {
                    if (parentDevice.AllowsDirectCommunication)
                    {
                        ICTDeviceAddress devAddr =
                            parentDevice.CommunicationSettings.Address as ICTDeviceAddress;
                        if (devAddr != null)
                        {
                            return devAddr.CreateCommsAddress();
                        }
                    }
                    parentDevice =
                        parentDevice.GetParentToRead<IDeviceObject>();
                }
                return null;
            }
        }

        public Protocol Protocol
        {
            // Same upward walk as Address, so protocol and address come from the same ancestor.
            get
            {
                IDeviceObject parentDevice = this.GetParentToRead<IDeviceObject>();
                while (parentDevice != null)
                {
                    if (parentDevice.AllowsDirectCommunication)
                    {
                        ICTDeviceAddress devAddr = parentDevice
                            .CommunicationSettings.Address as ICTDeviceAddress;
                        if (devAddr != null)
                        {
                            return devAddr.CreateCommsProtocol();
                        }
                    }
                    parentDevice = parentDevice.GetParentToRead<IDeviceObject>();
                }
                return null;
            }
        }

        public IPAddress RtInterfaceAddress
        {
            get
            {
                // Null or unparsable text yields IPAddress.Any.
                return !IPAddress.TryParse(this._ipAddressStr, out var addr) ? IPAddress.Any : addr;
            }
            set
            {
                // A null value is stored as the any-address text; unlike the other setters this
                // one raises a change even when the value is unchanged.
                this._ipAddressStr = value?.ToString() ?? IPAddress.Any.ToString();
                this.OnPropertyChanged("RtInterfaceAddress");
            }
        }

        [DefaultDuplication(DuplicationMethod.Copy), StorageVersion("1.3.90.4"), DefaultSerialization(nameof(GatewayMode))]
        public GatewayMode GatewayMode
        {
            get
            {
                return this._gatewayMode;
            }
            set
            {
                if (value == this._gatewayMode)
                {
                    return;
                }
                this._gatewayMode = value;
                this.OnPropertyChanged("GatewayMode");
            }
        }

        [DefaultDuplication(DuplicationMethod.Copy), StorageVersion("1.3.90.4"), DefaultSerialization(nameof(VlanEnabled))]
        public bool VlanEnabled
        {
            get
            {
                return this._vlanEnabled;
            }
            set
            {
                if (value.Equals(this._vlanEnabled))
                {
                    return;
                }
                this._vlanEnabled = value;
                this.OnPropertyChanged("VlanEnabled");
            }
        }

        [DefaultDuplication(DuplicationMethod.Copy), StorageVersion("1.3.90.4"), DefaultSerialization(nameof(SyncStableWindow))]
        public uint SyncStableWindow
        {
            get
            {
                return this._syncStableWindow;
            }
            set
            {
                if (value == this._syncStableWindow)
                {
                    return;
                }
                this._syncStableWindow = value;
                this.OnPropertyChanged("SyncStableWindow");
            }
        }

        [DefaultDuplication(DuplicationMethod.Copy), StorageVersion("1.3.90.4"), DefaultSerialization(nameof(JitterThreshold))]
        public uint JitterThreshold
        {
            get
            {
                return this._jitterThreshold;
            }
            set
            {
                if (value == this._jitterThreshold)
                {
                    return;
                }
                this._jitterThreshold = value;
                this.OnPropertyChanged("JitterThreshold");
            }
        }

        [DefaultDuplication(DuplicationMethod.Copy), StorageVersion("1.3.90.4"), DefaultSerialization(nameof(MasterClockDomain))]
        public byte MasterClockDomain
        {
            get
            {
                return this._masterClockDomain;
            }
            set
            {
                if (value == this._masterClockDomain)
                {
                    return;
                }
                this._masterClockDomain = value;
                this.OnPropertyChanged("MasterClockDomain");
            }
        }

        [DefaultDuplication(DuplicationMethod.Copy), StorageVersion("1.3.90.4"), DefaultSerialization(nameof(PreferedSyncMaster))]
        public PreferredSyncMaster PreferedSyncMaster
        {
            get
            {
                return this._preferedSyncMaster;
            }
            set
            {
                if (value == this._preferedSyncMaster)
                {
                    return;
                }
                this._preferedSyncMaster = value;
                this.OnPropertyChanged("PreferedSyncMaster");
            }
        }

        /// <summary>
        /// Builds "parent:grandparent", for example "Axis1:Controller", when the parent has a
        /// parent of its own; only the parent name when it has none; a fixed text when there is no
        /// parent. Used as the label in the CRC log line.
        /// </summary>
        public string FullDevicePathName
        {
            get
            {
                var parent = this.GetParentToRead<IObject>();
                if (parent != null)
                {
                    if (parent.MetaObject.ParentObjectGuid != Guid.Empty)
                    {
                        var grandParent = SystemInstances.ObjectMgr.GetObjectToRead(
                            parent.MetaObject.ProjectHandle, parent.MetaObject.ParentObjectGuid);
                        return parent.MetaObject.Name + ":" + grandParent.Name;
                    }
                    return parent.MetaObject.Name;
                }
                return "Known Parent Device";
            }
        }

        public ILinkDeviceCapabilities DeviceCapabilities => this._capabilities ?? (this._capabilities = new DeviceCapabilites(this));

        /// <summary>
        /// Builds the CRC from a fixed byte layout: address bytes (4 for IPv4), gateway mode and
        /// sync master as 2-byte shorts, VLAN and Enabled as 1 byte each, both uint thresholds as 4
        /// bytes each, and the clock domain widened to 2 bytes, which is 20 bytes for IPv4.
        /// Changing the order or any width changes the CRC for identical settings. Enabled uses the
        /// combined getter, so disabling the Ethernet sibling also changes the result.
        /// </summary>
        public uint GenerateDeviceCrc32()
        {
            var merger = new ByteArrayMerger();

            if (RtInterfaceAddress != null)
            {
                merger.Add(RtInterfaceAddress.GetAddressBytes());
            }
            merger.Add(BitConverter.GetBytes((short)this.GatewayMode));
            merger.Add(BitConverter.GetBytes(VlanEnabled));
            merger.Add(BitConverter.GetBytes((short)PreferedSyncMaster));
            merger.Add(BitConverter.GetBytes(Enabled));
            merger.Add(BitConverter.GetBytes(SyncStableWindow));
            merger.Add(BitConverter.GetBytes(JitterThreshold));
            merger.Add(BitConverter.GetBytes((short)MasterClockDomain));

            var crc32 = CrcHelper.CalculateCrc(merger.Bytes, 0, merger.Length);
            CyclicSysInstances.MessageService.LogEnhanced(this.MetaObject.ObjectGuid, "{0} - CRC={1}", this.FullDevicePathName, crc32);
            return crc32;
        }

        public override string ToString()
        {
            return MetaObject.Name;
        }

        /// <summary>
        /// Any name is accepted; renames need no handling, and this object exposes no position or
        /// content text to the language model.
        /// </summary>
        public bool CheckName(string stName)
        {
            return true;
        }

        public void HandleRenamed()
        {
        }

        public string GetPositionText(long nPosition)
        {
            return string.Empty;
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return string.Empty;
        }

        #region Hierarchy

        public bool AcceptsParentObject(IObject parentObject)
        {
            return IsParentObjectAcceptable(parentObject);
        }

        /// <summary>
        /// Accepts only a device object with at least one RtEthernet connector; a non-device or
        /// null parent gives false. LinkDeviceFactory applies the same rule.
        /// </summary>
        private static bool IsParentObjectAcceptable(IObject parentObject)
        {
            var parentDevice = parentObject as IDeviceObject;

            return parentDevice?.Connectors.Cast<IConnector>().Any(c => c.ModuleType == ModuleTypes.RtEthernet) == true;
        }

        /// <summary>
        /// Only cyclic link objects may be placed below a link device.
        /// </summary>
        public bool AcceptsChildObject(Type childObjectType)
        {
            return typeof(Links.ICyclicLink).IsAssignableFrom(childObjectType);
        }

        /// <summary>
        /// Returns -1 for an unacceptable parent and 0 otherwise; the child objects are not
        /// examined.
        /// </summary>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (!IsParentObjectAcceptable(parentObject))
            {
                return -1;
            }

            return 0;
        }

        #endregion Hierarchy

        #region IObject Impl

        public Guid Namespace => Guid.Empty;

        public bool CanRename => false;

        public IEmbeddedObject[] EmbeddedObjects => null;

        public IUniqueIdGenerator UniqueIdGenerator => this._idGen;

        public IMetaObject MetaObject { get; set; }

        #endregion

        #region Language Model

        /// <summary>
        /// Throws when not attached to a meta object. Needs the device above, a PLC logic object
        /// that is a direct child of that device, and an application that is a direct child of that
        /// PLC logic; if any is missing it returns an empty string and contributes no global
        /// interface.
        /// </summary>
        public string GetLanguageModel()
        {
            if (this.MetaObject == null)
            {
                throw new InvalidOperationException("This object does not belong to a meta object.");
            }

            var device = this.MetaObject.FindObjectAbove<IDeviceObject>();
            if (device == null)
            {
                //No device to build the global signature to change detect.
                return string.Empty;
            }
            var plcLogic = device.FindObjectBelow<IPlcLogicObject>();
            // FindObjectBelow can return a deeper descendant, so the parent guid check keeps only
            // a direct child.
            if (plcLogic == null || plcLogic.MetaObject.ParentObjectGuid != device.MetaObject.ObjectGuid)
            {
                //No plc logic to build the global signature to change detect.
                return string.Empty;
            }
            var application = plcLogic.FindObjectBelow<Elrevia.Plugins.ApplicationsProgramming.ICTApplication>();
            if (application == null || application.MetaObject.ParentObjectGuid != plcLogic.MetaObject.ObjectGuid)
            {
                //No application to build the global signature to change detect.
                return string.Empty;
            }

            var sb = new StringWriter();
            XmlWriter xmlWriter = null;
            try
            {
                sb = new StringWriter();
                xmlWriter = new XmlTextWriter(sb);

                xmlWriter.WriteStartElement("language-model");
                xmlWriter.WriteAttributeString("object-id", XmlConvert.ToString(this.MetaObject.ObjectGuid));
                xmlWriter.WriteAttributeString("plclogic-id", XmlConvert.ToString(plcLogic.MetaObject.ObjectGuid));
                xmlWriter.WriteAttributeString("application-id", XmlConvert.ToString(application.MetaObject.ObjectGuid));

                // Produces a declaration such as "__ItemCrc : DWORD := 123456789;" with the
                // current settings CRC as initial value.
                var changeDetectCode =
                       $"__ItemCrc : DWORD := {this.GenerateDeviceCrc32()};";

                xmlWriter.WriteStartElement("global-interface");

                // Reuses the guid of an existing change-detection signature in the application's
                // precompile context when there is one.
                xmlWriter.WriteAttributeString(
                    "id", XmlConvert.ToString(GetChangeDetectPouGuid(application.MetaObject.ObjectGuid)));
                xmlWriter.WriteAttributeString(
                    "name", ChangeDetectionIdentifier);

                xmlWriter.WriteElementString(
                    "interface", string.Format(
                        CultureInfo.InvariantCulture,
                        @"
                                {{attribute '{0}' := '{1}'}}
                                {{implicit on}}
                                {{messageguid '{2}'}}
                                {{attribute 'qualified_only'}}
                                VAR_GLOBAL {3}
                                END_VAR",
                        CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG,
                        0x40000000L,
                        this.MetaObject.ObjectGuid,
                        changeDetectCode));

                xmlWriter.WriteEndElement(); // global-interface
                xmlWriter.WriteEndElement(); // language-model

            }
            finally
            {
                // Closing the XML writer flushes its pending output into the StringWriter, which
                // must happen before the text is read below.
                xmlWriter?.Close();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns the guid of the existing signature with the change-detection name; when there is
        /// no precompile context or no such signature, a new guid is generated on every call.
        /// </summary>
        private static Guid GetChangeDetectPouGuid(Guid applicationObjectGuid)
        {
            var signature = SystemInstances.LanguageModelMgr.GetPrecompileContext(applicationObjectGuid)?.GetSignature(ChangeDetectionIdentifier);
            return signature?.ObjectGuid ?? Guid.NewGuid();
        }

        #endregion

        /// <summary>
        /// Exposes the base generator through IUniqueIdGenerator by forwarding each interface
        /// member to the base method of the same name.
        /// </summary>
        private class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
        {
            void IUniqueIdGenerator.Reset()
            {
                this.Reset();
            }

            long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
            {
                return this.GetNext(bMarkAsUsed);
            }

            void IUniqueIdGenerator.Use(long nId)
            {
                this.Use(nId);
            }

            bool IUniqueIdGenerator.IsUsed(long nId)
            {
                return this.IsUsed(nId);
            }

            void IUniqueIdGenerator.RestoreFromString(string st)
            {
                this.RestoreFromString(st);
            }

            string IUniqueIdGenerator.StoreToString()
            {
                return this.StoreToString();
            }
        }
    }
}
