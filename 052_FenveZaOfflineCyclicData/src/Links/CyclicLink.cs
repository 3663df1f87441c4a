/*
 * Holds one cyclic data link under a link device. The link stores its identity, direction, type,
 * sample period, transport address, timeout and late-data handlers, and a list of mappings. When
 * the link is created or its type changes, the parent device's capabilities set the mapping mode,
 * the number of mappings and the default timeout. In parameter mode, sibling links are scanned to
 * pick a free register menu and start parameter. Several setters cascade: the sample period raises
 * the timeout to a minimum, and the mapping mode rewrites every non-empty mapping. A CRC over the
 * settings and mappings is the link's tag, which is written into a generated language model as a
 * global DWORD.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.PlcLogicObject;
using _3S.ElreVia.Utilities;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links.Handlers;
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Menus;
using FenveZa.ElreVia.Plugins.Common.Generic;

namespace FenveZa.OfflineCyclicData.Links
{
    [TypeGuid("{264BEA75-11AD-48E5-9657-EE1D18EE3123}")]
    [StorageVersion("1.3.90.4")]
    public class CyclicLink : CTGenericObject2, ICyclicLink
    {
        /// <summary>
        /// Set only by the LinkId setter, and only when the id actually changes, as
        /// "LinkDeviceChangeDetection" plus the id (LinkId 7 gives "LinkDeviceChangeDetection7").
        /// Until then it is null. It names the generated global interface and is used to look up
        /// that interface's existing signature.
        /// </summary>
        internal string ChangeDetectionIdentifier;

        /// <summary>
        /// Exposed through UniqueIdGenerator; a duplicated link gets a new generator instead of
        /// sharing this one.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.CreateNew)]
        [StorageVersion("1.3.90.4")]
        private IUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

        /// <summary>
        /// Backing list for Mappings. Entries are added and removed only through AddMapping and
        /// RemoveMapping, which UpdatePropertiesForLinkType drives to match the device's
        /// MappingsPerLink.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.CreateNew)]
        [StorageVersion("1.3.90.4")]
        [DefaultSerialization("Mappings")]
        private List<Mapping> _mappings;

        /// <summary>
        /// The transport address is persisted as text; TransportAddress parses it again on every
        /// read.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        [StorageVersion("1.3.90.4")]
        [DefaultSerialization("TransportAddress")]
        private string _ipAddressStr;

        [DefaultDuplication(DuplicationMethod.CopyReference)]
        [StorageVersion("1.3.90.4")]
        [DefaultSerialization("LinkType")]
        private LinkType _linkType;

        /// <summary>
        /// Register menu chosen by AssignMappingsParameters in parameter mode; MappingMode reuses
        /// it when switching to Parameter or CanOpen.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        [StorageVersion("1.3.91.5")]
        [DefaultSerialization("MappingMenu")]
        private int _mappingsMenu;

        /// <summary>
        /// First parameter number chosen together with _mappingsMenu; later mappings take
        /// consecutive numbers after it.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        [StorageVersion("1.3.91.5")]
        [DefaultSerialization("MappingStartParam")]
        private int _mappingStartParam;

        private int _linkId;

        private LinkDirection _linkDirection;

        private string _linkName;

        private string _description;

        private long _samplePeriod;

        [DefaultDuplication(DuplicationMethod.CopyReference)]

        [StorageVersion("1.3.90.4")]
        [DefaultSerialization("AutoConfigure")]
        private bool _autoConfigure;

        private bool _active;

        private MappingMode _mappingMode;

        [DefaultDuplication(DuplicationMethod.CopyReference)]
        [StorageVersion("1.6.96.0")]
        [DefaultSerialization("IecObjectMappings")]
        private bool _iecObjectMappings;

        /// <summary>
        /// Chooses the device's sync or non-sync capability set according to LinkType. It is null
        /// when no ILinkDevice parent can be read, and CoerceTimeout then does nothing.
        /// </summary>
        private ILinkCapabilities Capabilities
        {
            get
            {
                return ParentCapabilities == null ? null : (LinkType == LinkType.Synchronous ? ParentCapabilities.SyncCapabilities : ParentCapabilities.NonSyncCapabilities);
            }
        }

        private ILinkDeviceCapabilities ParentCapabilities
        {
            get
            {
                return this.GetParentToRead<ILinkDevice>()?.DeviceCapabilities;
            }
        }

        /// <summary>
        /// TimeoutHandler is not created here; it is assigned only in UpdatePropertiesForLinkType,
        /// once the parent device reports capabilities for the link type.
        /// </summary>
        public CyclicLink()
        {
            _mappings = new List<Mapping>();
            LateDataHandler = new LateDataHandler();
            MotionEngineDelay = 3000000u;
            TransportAddress = IPAddress.Any;
            Active = true;
        }

        /// <summary>
        /// The order matters. SamplePeriod is set first because the default timeout is computed
        /// from it. UpdatePropertiesForLinkType then sets the mapping mode and sizes the mapping
        /// list from the given parent. AssignMappingsParameters comes last because it reads that
        /// mode and those mappings; mappings is the number of indices, from 0, whose type is
        /// assigned.
        /// </summary>
        public CyclicLink(LinkType type, LinkDirection direction, IMetaObject parent, int mappings, long samplePeriod) : this()
        {
            IsRemoving = false;
            LinkType = type;
            LinkDirection = direction;
            SamplePeriod = samplePeriod;
            UpdatePropertiesForLinkType(parent.ProjectHandle, parent.ObjectGuid);

            AssignMappingsParameters(parent.ProjectHandle, parent.ObjectGuid, mappings);
        }

        [DefaultDuplication(DuplicationMethod.CopyReference)]
        [StorageVersion("1.3.90.4")]
        [DefaultSerialization("SectionId")]
        public Guid SectionId { get; set; }

        [DefaultDuplication(DuplicationMethod.CreateNew)]
        [StorageVersion("1.3.90.4")]
        [DefaultSerialization("LateDataHandler")]
        public ILateDataHandler LateDataHandler { get; private set; }

        [DefaultDuplication(DuplicationMethod.CreateNew)]
        [StorageVersion("1.3.90.4")]
        [DefaultSerialization("TimeoutHandler")]
        public ITimeoutHandler TimeoutHandler { get; private set; }

        [DefaultDuplication(DuplicationMethod.CopyReference)]
        [StorageVersion("1.3.90.4")]
        [DefaultSerialization("NetworkGroupId")]
        public Guid NetworkGroupId { get; set; }

        [DefaultDuplication(DuplicationMethod.CopyReference)]
        [StorageVersion("1.3.90.4")]
        [DefaultSerialization("LinkId")]
        public int LinkId
        {
            get
            {
                return _linkId;
            }
            set
            {
                // Besides storing the id, this rewrites an "_ID" suffix in the name. Everything
                // after the first "_ID" is treated as the old id: "Link_ID3" with LinkId 5 becomes
                // "Link_ID5", and "A_ID3_x" becomes "A_ID5". A name that already contains the new
                // "_ID" text is left alone.
                if (value != _linkId)
                {
                    _linkId = value;
                    ChangeDetectionIdentifier = "LinkDeviceChangeDetection" + value;

                    //Coerce link Ids
                    if (LinkName?.Contains("_ID") ?? false)
                    {
                        var idString = $"_ID{LinkId}";
                        if (!LinkName.Contains(idString))
                        {
                            var index = LinkName.IndexOf("_ID") + 3;
                            try
                            {
                                var oldId = LinkName.Substring(index, LinkName.Length - index);
                                LinkName = LinkName.Replace("_ID" + oldId, idString);
                            }
                            catch (Exception) { }
                        }
                    }
                    OnPropertyChanged("LinkId");
                }
            }
        }

        /// <summary>
        /// Only ids below 256 are looked up. The link counts as easy-mode when any link device
        /// registered under this id downloads in Ecmp mode; a null device list gives false.
        /// </summary>
        public bool IsEasyModeLink
        {
            get
            {
                if (LinkId < 256)
                {
                    var linkDevices = CyclicSysInstances.LinkManager.GetReadOnlyLinkDevices(LinkId);
                    return linkDevices?.Any((d) => d.DeviceCapabilities?.DownloadMode == DownloadMode.Ecmp) ?? false;
                }
                return false;
            }
        }

        public LinkType LinkType
        {
            get
            {
                return _linkType;
            }
            // When a parent exists, changing the type re-runs UpdatePropertiesForLinkType. That
            // resizes the mappings for the new capability set and replaces TimeoutHandler with a
            // new one built from the default timeout, so a previously set timeout value is
            // replaced.
            set
            {
                if (_linkType != value)
                {
                    _linkType = value;
                    var parent = this.GetParentToRead<ILinkDevice>();
                    if (parent != null) 
                        UpdatePropertiesForLinkType(parent.MetaObject.ProjectHandle, parent.MetaObject.ObjectGuid);
                    OnPropertyChanged("LinkType");
                }
            }
        }

        [DefaultDuplication(DuplicationMethod.CopyReference)]
        [StorageVersion("1.3.90.4")]
        [DefaultSerialization("LinkDirection")]
        public LinkDirection LinkDirection
        {
            get
            {
                return _linkDirection;
            }
            set
            {
                if (value == _linkDirection) return;

                _linkDirection = value;
                OnPropertyChanged("LinkDirection");
            }
        }

        [DefaultDuplication(DuplicationMethod.CopyReference)]
        [StorageVersion("1.3.90.4")]
        [DefaultSerialization("LinkName")]
        public string LinkName
        {
            get
            {
                return _linkName;
            }
            set
            {
                if (value == _linkName) return;

                _linkName = value;
                OnPropertyChanged("LinkName");
                // FullDevicePathName embeds the link name, so it is notified as changed too.
                OnPropertyChanged("FullDevicePathName");
            }
        }

        /// <summary>
        /// Builds "LinkName (DeviceName)", for example "Link_ID5 (Drive1)". It is empty when there
        /// is no link device parent or no IDeviceObject above that parent.
        /// </summary>
        public string FullDevicePathName
        {
            get
            {
                var fullPath = string.Empty;
                var parent = this.GetParentToRead<ILinkDevice>() as IObject;
                if (parent != null)
                {
                    var gParent = parent.GetParentToRead<IDeviceObject>() as IObject;
                    if (gParent != null)
                        fullPath = $"{LinkName} ({gParent.MetaObject.Name})";
                }
                return fullPath;
            }
        }

        [DefaultDuplication(DuplicationMethod.CopyReference)]
        [StorageVersion("1.3.90.4")]
        [DefaultSerialization("Description")]
        public string Description
        {
            get { return _description; }
            set
            {
                if (value == _description) return;
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        [DefaultDuplication(DuplicationMethod.CopyReference)]
        [StorageVersion("1.3.90.4")]
        [DefaultSerialization("SamplePeriod")]
        public long SamplePeriod
        {
            get
            {
                return _samplePeriod;
            }
            set
            {
                // Unchanged values return early, so the timeout is not coerced again. A new period
                // can only raise the timeout, never lower it.
                if (value == _samplePeriod) return;
                _samplePeriod = value;
                CoerceTimeout();
                OnPropertyChanged("SamplePeriod");
            }
        }

        [DefaultDuplication(DuplicationMethod.CopyReference)]
        [StorageVersion("1.3.90.4")]
        [DefaultSerialization("MotionEngineDelay")]
        public uint MotionEngineDelay { get; set; }

        [DefaultDuplication(DuplicationMethod.CopyReference)]
        [StorageVersion("1.3.95.4")]
        [DefaultSerialization("ActualMotionEngineDelay")]
        public uint ActualMotionEngineDelay { get; set; }

        public IPAddress TransportAddress
        {
            get
            {
                // An unparsable or missing string reads as IPAddress.Any.
                return IPAddress.TryParse(_ipAddressStr, out IPAddress address) ? address : IPAddress.Any;
            }
            set
            {
                // Setting null stores the text of IPAddress.Any, so reads and writes agree on the
                // fallback.
                _ipAddressStr = value == null ? IPAddress.Any.ToString() : value.ToString();
            }
        }

        public bool AutoConfigure
        {
            get
            {
                return LinkDirection == LinkDirection.Subscribe ? IsEasyModeLink ? !IsBroadcastOrMulticast(TransportAddress) : !IsBroadcast(TransportAddress) : !IsEasyModeLink && !IsBroadcast(TransportAddress);
            }
        }

        /// <summary>
        /// Recomputed on every read, and each computation logs the CRC.
        /// </summary>
        public uint Tag => CreateCrc();

        [DefaultDuplication(DuplicationMethod.CopyReference)]
        [StorageVersion("1.3.90.4")]
        [DefaultSerialization("Active")]
        public bool Active
        {
            get
            {
                return _active;
            }
            set
            {
                if (value.Equals(_active)) return;
                _active = value;
                OnPropertyChanged("Active");
            }
        }

        /// <summary>
        /// Returns the live backing list, not a copy.
        /// </summary>
        public IEnumerable<IMapping> Mappings
        {
            get { return _mappings; }
        }

        public bool IecObjectMappings
        {
            get
            {
                return _iecObjectMappings;
            }
            set
            {
                if (value == _iecObjectMappings) return;
                _iecObjectMappings = value;

                OnPropertyChanged("IecObjectMappings");
            }
        }

        [DefaultDuplication(DuplicationMethod.CopyReference)]
        [StorageVersion("1.3.90.4")]
        [DefaultSerialization("MappingMode")]
        public MappingMode MappingMode
        {
            get
            {
                return _mappingMode;
            }
            // Only non-empty mappings are rewritten, in list order. In Parameter and CanOpen modes
            // they take consecutive parameter numbers from _mappingStartParam: with start 10 and
            // three non-empty mappings they get 10, 11 and 12, and empty mappings use no number.
            // NameOnly and Variable change only the type. Variable asks MappingHelper for a type
            // based on this link.
            set
            {
                if (value == _mappingMode)
                {
                    return;
                }

                _mappingMode = value;
                var parameter = _mappingStartParam;
                foreach (var mapping in Mappings.Where((m) => m.Type != MappingType.Empty))
                {
                    switch (value)
                    {
                        case MappingMode.NameOnly:
                            mapping.Type = MappingType.NameOnly;
                            break;
                        case MappingMode.Parameter:
                            mapping.Type = MappingType.Block;
                            mapping.Slot = 255;
                            mapping.Menu = _mappingsMenu;
                            mapping.Param = parameter;
                            break;
                        case MappingMode.CanOpen:
                            mapping.Type = MappingType.Can401;
                            mapping.Slot = 255;
                            mapping.Menu = _mappingsMenu;
                            mapping.Param = parameter;
                            break;
                        case MappingMode.Variable:
                            mapping.Type = CyclicSysInstances.MappingHelper.GetMappingType(this);
                            break;
                        // A value outside the enum reaches this branch and throws after the field
                        // has already changed. The property-changed event is then not raised.
                        default:
                            throw new ArgumentOutOfRangeException("value");
                    }
                    parameter++;
                }
                OnPropertyChanged("MappingMode");
            }
        }

        public bool IsRemoving { get; set; }

        /// <summary>
        /// Multicast is decided by the shared multicast address pool, not by the address range
        /// alone.
        /// </summary>
        private static bool IsBroadcastOrMulticast(IPAddress address)
        {
            return IsBroadcast(address) || CyclicSysInstances.MulticastAddressPool.IsMulticastAddress(address, false);
        }

        private static bool IsBroadcast(IPAddress address)
        {
            return Equals(address, IPAddress.Broadcast);
        }

        /// <summary>
        /// Only Parameter mode picks a menu and start parameter. These are stamped on every mapping
        /// in list order, including empty ones, with slot 255. Every mode then asks MappingHelper
        /// for a type for indices 0 to mappings-1; an index with no mapping is skipped. A mode
        /// outside the four listed throws.
        /// </summary>
        private void AssignMappingsParameters(int handle, Guid parentGuid, int mappings)
        {
            var mode = MappingMode;
            switch (mode)
            {
                case MappingMode.Parameter:
                case MappingMode.NameOnly:
                case MappingMode.Variable:
                case MappingMode.CanOpen:
                    if (mode == MappingMode.Parameter)
                    {
                        int register;
                        int param;
                        GetNextAvailableRegisterParameter(handle, parentGuid, out register, out param);
                        _mappingsMenu = register;
                        _mappingStartParam = param;
                        foreach (var mapping in Mappings)
                        {
                            mapping.Slot = 255;
                            mapping.Menu = register;
                            mapping.Param = param;
                            param++;
                        }
                    }
                    for (var i = 0; i < mappings; i++)
                    {
                        var mapping = Mappings.FirstOrDefault((m) => m.Index == i);
                        if (mapping != null) mapping.Type = CyclicSysInstances.MappingHelper.GetMappingType(this);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The search starts at parameter 0 for synchronous links or FirstNonSyncPlcParam
        /// otherwise, on the subscribe or publish menu. Each sibling with the same direction and
        /// type pushes the parameter past its highest one on the current menu. The menu and
        /// parameter found for one sibling are the starting point for the next. If no menu fits,
        /// both results are 0.
        /// </summary>
        private void GetNextAvailableRegisterParameter(int handle, Guid parentGuid, out int menu, out int parameter)
        {
            var param = LinkType == LinkType.Synchronous ? 0 : MciMenus.FirstNonSyncPlcParam;
            var register = LinkDirection == LinkDirection.Subscribe ? MciMenus.SubscribeMenuNumber : MciMenus.PublishMenuNumber;
            var mappingsCount = Mappings.Count();

            var deviceStub = SystemInstances.ObjectMgr.GetMetaObjectStub(handle, parentGuid);
            // Every sub-object of the parent device is checked, so this link is counted too if it
            // is already among them.
            foreach (var guid in deviceStub.SubObjectGuids)
            {
                var obj = SystemInstances.ObjectMgr.GetObjectToRead(handle, guid).Object;
                var ec = obj as ICyclicLink;
                if (ec != null)
                {
                    if (LinkDirection == ec.LinkDirection && LinkType == ec.LinkType)
                    {
                        bool foundUnusedRegister = false;
                        do
                        {
                            foreach (var mapping in ec.Mappings)
                            {
                                // For example, if a sibling uses parameters 0 to 5 on the current
                                // menu, param becomes 6.
                                if (mapping.Menu == register && mapping.Param >= param)
                                {
                                    param = mapping.Param + 1;
                                }
                            }

                            // The whole block of this link's mappings must fit on one menu. If it
                            // does not, the search moves two menu numbers on and restarts at
                            // parameter 0, until MaxPlcRegisterMenu is passed.
                            if (mappingsCount + param <= MciMenus.PlcRegisterMaxParameters)
                            {
                                foundUnusedRegister = true;
                                break;
                            }

                            register += 2;
                            param = 0;
                        } while (register <= MciMenus.MaxPlcRegisterMenu);

                        if (!foundUnusedRegister)
                        {
                            register = 0;
                            param = 0;
                        }
                    }
                }
            }
            menu = register;
            parameter = param;
        }

        private void AddMapping(int index)
        {
            // Indices stay unique: an index that already exists is kept as it is. A new entry gets
            // a default name such as "Mapping3".
            Mapping mapping = _mappings.FirstOrDefault((m) => m.Index == index);
            if (mapping == null)
            {
                mapping = new Mapping
                {
                    Index = index,
                    Name = $"Mapping{index}"
                };
                _mappings.Add(mapping);
            }
        }

        private void RemoveMapping(Mapping mapping)
        {
            if (mapping != null && _mappings.Contains(mapping)) _mappings.Remove(mapping);
        }

        /// <summary>
        /// Nothing happens unless the parent object is an ILinkDevice. The mapping mode is applied
        /// before resizing, so mappings added here do not go through the mode rewrite. If the
        /// chosen capability set is null, the mappings and timeout handler are left untouched.
        /// </summary>
        private void UpdatePropertiesForLinkType(int handle, Guid parentGuid)
        {
            var ld = SystemInstances.ObjectMgr.GetObjectToRead(handle, parentGuid).Object as ILinkDevice;
            if (ld != null)
            {
                SetDeviceMappingMode(ld);
                var capabilities = LinkType == LinkType.Synchronous ? ld.DeviceCapabilities.SyncCapabilities : ld.DeviceCapabilities.NonSyncCapabilities;
                if (capabilities != null)
                {
                    int mappingIndexCount = capabilities.MappingsPerLink;
                    if (_mappings != null)
                    {
                        if (_mappings.Count < mappingIndexCount)
                        {
                            // Growth starts at the current count. With 2 mappings and
                            // MappingsPerLink 4, indices 2 and 3 are added.
                            for (int i = _mappings.Count; i < mappingIndexCount; i++) AddMapping(i);
                        }
                        else if (_mappings.Count > mappingIndexCount)
                        {
                            // Shrinking removes by index, not position. Going from 4 to 2 removes
                            // the mappings with indices 2 and 3; ToList lets the list be changed
                            // during the loop.
                            foreach (var m in _mappings.Where((m) => m.Index > mappingIndexCount - 1).ToList()) RemoveMapping(m);
                        }
                    }
                    // A new handler replaces any previous one and starts from the capability's
                    // minimum timeout for the current sample period and link type.
                    TimeoutHandler = new TimeoutHandler(GetDefaultTimeoutHandlerValues(capabilities));
                }
            }
        }

        /// <summary>
        /// Raises the timeout and never lowers it. With SamplePeriod 1000 and
        /// MinimumTimeoutAddition 500 the minimum is 1500, so a timeout of 1200 becomes 1500 and
        /// one of 2000 is kept.
        /// </summary>
        private void CoerceTimeout()
        {
            if (Capabilities != null)
            {
                var minTimeout = (uint)(SamplePeriod + Capabilities.MinimumTimeoutAddition);
                if (TimeoutHandler.Timeout < minTimeout) TimeoutHandler.Timeout = minTimeout;
            }
        }

        private uint GetDefaultTimeoutHandlerValues(ILinkCapabilities capabilities)
        {
            return capabilities.CalculateMinimumTimeout(SamplePeriod, LinkType);
        }

        /// <summary>
        /// Precedence is Ecmp download, then block parameter mappings, then CanOpen index mappings,
        /// then name-only. The CanOpen case writes the field directly, so no IecObjectMappings
        /// change is raised, and no case sets it back to false.
        /// </summary>
        private void SetDeviceMappingMode(ILinkDevice parent)
        {
            if (parent.DeviceCapabilities.DownloadMode == DownloadMode.Ecmp) MappingMode = MappingMode.Variable;
            else if (parent.DeviceCapabilities.SupportBlockParameterMappings) MappingMode = MappingMode.Parameter;
            else if (parent.DeviceCapabilities.SupportCanOpenIndexMappings)
            {
                MappingMode = MappingMode.CanOpen;
                _iecObjectMappings = true;
            }
            else MappingMode = MappingMode.NameOnly;
        }

        /// <summary>
        /// The CRC covers the link settings, the timeout handler and each mapping, in a fixed
        /// order. The late-data handler and ActualMotionEngineDelay are included only for
        /// synchronous links, and MotionEngineDelay is not included. Changing the fields, their
        /// order or the mapping order changes every tag.
        /// </summary>
        private uint CreateCrc()
        {
            var bytes = new List<byte>();
            bytes.AddRange(BitConverter.GetBytes(LinkId));
            bytes.AddRange(BitConverter.GetBytes((int)LinkType));
            bytes.AddRange(BitConverter.GetBytes((int)LinkDirection));
            bytes.AddRange(BitConverter.GetBytes(SamplePeriod));
            bytes.AddRange(BitConverter.GetBytes(Active));
            bytes.AddRange(TransportAddress.GetAddressBytes());
            bytes.AddRange(TimeoutHandler.ToBytes());
            if (this.LinkType == LinkType.Synchronous)
            {
                bytes.AddRange(LateDataHandler.ToBytes());
                bytes.AddRange(BitConverter.GetBytes(ActualMotionEngineDelay));
            }

            foreach (var m in _mappings)
            {
                bytes.AddRange(m.ToBytes());
            }

            var crc = CrcHelper.CalculateCrc(bytes.ToArray(), 0, bytes.Count);
            CyclicSysInstances.MessageService.LogEnhanced(MetaObject.ObjectGuid, "{0} - CRC={1}", FullDevicePathName, crc);
            return crc;
        }

        /// <summary>
        /// Any name is accepted, since the link cannot be renamed (CanRename is false); the search
        /// and position members report no text content.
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

        /// <summary>
        /// A link may sit only under a link device and takes no children.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject is ILinkDevice;
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        public int CheckRelationships(IObject parentObject, params IObject[] childObjects)
        {
            // 0 means the relationship is accepted and -1 that it is rejected.
            return (parentObject is ILinkDevice) ? 0 : -1;
        }

        public IMetaObject MetaObject { get; set; }

        public Guid Namespace => Guid.Empty;

        public bool CanRename => false;

        public IEmbeddedObject[] EmbeddedObjects => null;

        public IUniqueIdGenerator UniqueIdGenerator => _idGen;

        /// <summary>
        /// Returns an empty model unless three conditions hold: a device lies above the link, an
        /// application lies below that device, and the application's parent is a PLC logic object.
        /// Otherwise it emits a global interface whose qualified global variable carries the
        /// current Tag. Reading Tag here recomputes and logs the CRC.
        /// </summary>
        public string GetLanguageModel()
        {
            if (MetaObject == null)
            {
                throw new InvalidOperationException("This object does not belong to a meta object.");
            }

            var device = ProjectHelper.FindObjectAbove<IDeviceObject>(MetaObject);
            if (device == null)
            {
                // Link devices not under a device are not supported
                return string.Empty;
            }

            // This device should be under at least one application
            var app = ProjectHelper.FindObjectBelow<ICTApplication>(device);
            if (app == null)
            {
                return string.Empty;
            }

            // If this device is not under a PLC-Logic, return an empty model
            var plc = SystemInstances.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, app.MetaObject.ParentObjectGuid);
            if (!typeof(IPlcLogicObject).IsAssignableFrom(plc.ObjectType))
            {
                return string.Empty;
            }

            using (var stringWriter = new StringWriter())
            using (XmlWriter writer = new XmlTextWriter(stringWriter))
            {
                writer.WriteStartElement("language-model");

                writer.WriteAttributeString("object-id", XmlConvert.ToString(this.MetaObject.ObjectGuid));
                writer.WriteAttributeString("plclogic-id", XmlConvert.ToString(plc.ObjectGuid));
                writer.WriteAttributeString("application-id", XmlConvert.ToString(app.MetaObject.ObjectGuid));

                // A Tag of 305419896 gives "__ItemCrc : DWORD := 305419896;".
                var itemCrc = $"__ItemCrc : DWORD := {Tag};";

                writer.WriteStartElement("global-interface");

                writer.WriteAttributeString("id", XmlConvert.ToString(GetChangeDetectPouGuid(app.MetaObject.ObjectGuid)));
                writer.WriteAttributeString("name", ChangeDetectionIdentifier);

                writer.WriteElementString("interface", string.Format(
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
                    itemCrc));

                writer.WriteEndElement();  // </global-interface>
                writer.WriteEndElement();  // </language-model>

                return stringWriter.ToString();
            }
        }

        /// <summary>
        /// Reuses the GUID of an existing signature named by ChangeDetectionIdentifier, so the
        /// interface keeps its id across builds. Without a precompile context or signature, each
        /// call returns a new GUID.
        /// </summary>
        private Guid GetChangeDetectPouGuid(Guid applicationObjectGuid)
        {
            var context = SystemInstances.LanguageModelMgr.GetPrecompileContext(applicationObjectGuid);
            if (context != null)
            {
                var signature = context.GetSignature(ChangeDetectionIdentifier);
                if (signature != null) return signature.ObjectGuid;
            }

            return Guid.NewGuid();
        }

        /// <summary>
        /// Implements IUniqueIdGenerator explicitly, forwarding each member to the matching
        /// DefaultUniqueIdGenerator method.
        /// </summary>
        private class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
        {
            void IUniqueIdGenerator.Reset()
            {
                base.Reset();
            }

            long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
            {
                return base.GetNext(bMarkAsUsed);
            }

            void IUniqueIdGenerator.Use(long nId)
            {
                base.Use(nId);
            }

            bool IUniqueIdGenerator.IsUsed(long nId)
            {
                return base.IsUsed(nId);
            }

            void IUniqueIdGenerator.RestoreFromString(string st)
            {
                base.RestoreFromString(st);
            }

            string IUniqueIdGenerator.StoreToString()
            {
                return base.StoreToString();
            }
        }
    }
}
