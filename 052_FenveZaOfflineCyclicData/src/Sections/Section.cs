/*
 * Persisted section that sits under a link network. It records a duplicate-free list of device
 * guids, the section master, and two fixed sets of mappings: 3 master and 20 slave slots. It also
 * holds timeout and late-data handlers and sample periods. The constructor fills every collection
 * and handler, so a new section never holds null ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.OfflineCyclicData.Links.Mappings;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Utilities;
using FenveZa.OfflineCyclicData.Networks;
using FenveZa.OfflineCyclicData.Links.Handlers;
using FenveZa.ElreVia.Plugins.Common.Generic;

namespace FenveZa.OfflineCyclicData.Sections
{
    [TypeGuid("{1724BED7-B347-4A13-9402-4C0C3CB2BEA3}")]
    [StorageVersion("1.3.90.4")]
    public class Section : CTGenericObject2, ISection
    {
        /// <summary>
        /// Number of slave mapping slots always created; only the first DefaultCyclicMappings start
        /// active.
        /// </summary>
        const int AvailableSlaveMappings = 20;
        const int AvailableMasterMappings = 3;

        /// <summary>
        /// The defaults equal AvailableMasterMappings, so all three master slots start as Single.
        /// </summary>
        const int DefaultSyncMappings = 3;
        const int DefaultCyclicMappings = 3;

        public Section() : base()
        {
            _sectionDevices = new List<Guid>();
            LateDataHandler = new LateDataHandler();
            TimeoutHandler = new TimeoutHandler(750);
            CyclicTimeoutHandler = new TimeoutHandler(20000);
            OrderedPublisherLinkGuids = new List<Guid>();

            // Gives "MasterRef0" to "MasterRef2", all Single, and "Mapping0" to "Mapping19", of
            // which 0 to 2 are Single.
            this.MasterMappings = CreateMappings(AvailableMasterMappings, DefaultSyncMappings, "MasterRef");
            this.SlaveMappings = CreateMappings(AvailableSlaveMappings, DefaultCyclicMappings, "Mapping");
        }

        /// <summary>
        /// Builds available slots, indexed from 0 and named prefix plus index. Slots below
        /// defaultactive get MappingType.Single; the rest keep Mapping's default type. A
        /// defaultactive at or above available makes every slot Single.
        /// </summary>
        private static List<IMapping> CreateMappings(int available, int defaultactive, string prefix)
        {
            List<IMapping> mappings = new List<IMapping>();
            for (int i = 0; i < available; i++)
            {
                var mapping = new Mapping
                {
                    Index = i,
                    Name = prefix + i
                };
                if (i < defaultactive)
                {
                    mapping.Type = MappingType.Single;
                }
                mappings.Add(mapping);
            }
            return mappings;
        }

        [DefaultDuplication(DuplicationMethod.MemberwiseClone)]
		[StorageVersion("1.3.90.4")]
		[DefaultSerialization("Description")]
        public string Description { get; set; }

        [DefaultDuplication(DuplicationMethod.MemberwiseClone)]
		[StorageVersion("1.3.90.4")]
		[DefaultSerialization("IsSyncSection")]
        public bool IsSyncSection { get; set; }

        [DefaultDuplication(DuplicationMethod.MemberwiseClone)]
        [StorageVersion("1.3.90.4")]
        [DefaultSerialization("SectionDevices")]
        private List<Guid> _sectionDevices;
        
        /// <summary>
        /// Returns the live list itself, not a copy.
        /// </summary>
        public IEnumerable<Guid> SectionDevices { get { return _sectionDevices; } }

        [DefaultDuplication(DuplicationMethod.MemberwiseClone)]
		[StorageVersion("1.3.95.4")]
		[DefaultSerialization("OrderedPublisherLinkGuids")]
        public List<Guid> OrderedPublisherLinkGuids { get; set; }

        [DefaultDuplication(DuplicationMethod.MemberwiseClone)]
		[StorageVersion("1.3.90.4")]
		[DefaultSerialization("SectionMaster")]
        public Guid SectionMaster { get; set; }

        [DefaultDuplication(DuplicationMethod.MemberwiseClone)]
		[StorageVersion("1.3.90.4")]
		[DefaultSerialization("MasterLoopback")]
        public bool MasterLoopback { get; set; }

        [DefaultDuplication(DuplicationMethod.Clone)]
		[StorageVersion("1.3.90.4")]
		[DefaultSerialization("LateDataHandler")]
        public ILateDataHandler LateDataHandler { get; private set; }

        [DefaultDuplication(DuplicationMethod.Clone)]
		[StorageVersion("1.3.90.4")]
		[DefaultSerialization("TimeoutHandler")]
        public ITimeoutHandler TimeoutHandler { get; private set; }

        [DefaultDuplication(DuplicationMethod.Clone)]
        [StorageVersion("1.3.94.20")]
        [DefaultSerialization("CyclicTimeoutHandler")]
        public ITimeoutHandler CyclicTimeoutHandler { get; private set; }

        [DefaultDuplication(DuplicationMethod.Clone)]
		[StorageVersion("1.3.90.4")]
		[DefaultSerialization("MasterMappings")]
        public List<IMapping> MasterMappings { get; set; }

        [DefaultDuplication(DuplicationMethod.Clone)]
		[StorageVersion("1.3.90.4")]
		[DefaultSerialization("SlaveMappings")]
        public List<IMapping> SlaveMappings { get; set; }

        [DefaultDuplication(DuplicationMethod.MemberwiseClone)]
		[StorageVersion("1.3.90.4")]
		[DefaultSerialization("MasterSamplePeriod")]
        public long MasterSamplePeriod { get; set; }

        [DefaultDuplication(DuplicationMethod.MemberwiseClone)]
		[StorageVersion("1.3.90.4")]
		[DefaultSerialization("SlavesSamplePeriod")]
        public long SlavesSamplePeriod { get; set; }

        /// <summary>
        /// Returns false without change if the guid is already present. For example, adding the
        /// same guid twice gives true, then false.
        /// </summary>
        public bool AddDevice(Guid deviceGuid)
        {
            if (_sectionDevices.Contains(deviceGuid))
                return false;
            _sectionDevices.Add(deviceGuid);
            return true;
        }

        public bool RemoveDevice(Guid deviceGuid)
        {
            // Returns false when the guid is absent.
            return _sectionDevices.Remove(deviceGuid);
        }

        #region IGenericObject implementation

        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        /// <summary>
        /// Only an ILinkNetwork parent is accepted, so a section cannot sit at top level.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject is ILinkNetwork;
        }

        /// <summary>
        /// Unlike the network, sections can be renamed, and any name passes CheckName.
        /// </summary>
        public bool CanRename { get { return true; } }

        public bool CheckName(string stName)
        {
            return true;
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            // Returns -1 when the parent is not a link network and 0 otherwise; children are not
            // checked.
            if (AcceptsParentObject(parentObject) == false)
                return -1;
            return 0;
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return string.Empty;
        }

        public string GetPositionText(long nPosition)
        {
            return string.Empty;
        }

        public void HandleRenamed()
        {

        }

        public IMetaObject MetaObject { get; set; }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        /// <summary>
        /// Forwards each explicit IUniqueIdGenerator member to the DefaultUniqueIdGenerator member
        /// of the same name.
        /// </summary>
        private class LocalUniqueIdGenerator : DefaultUniqueIdGenerator , IUniqueIdGenerator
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

        [DefaultDuplication(DuplicationMethod.Clone)]
        [StorageVersion("1.3.90.4")]
        private IUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return _idGen; }
        }

        #endregion
        
    }
}
