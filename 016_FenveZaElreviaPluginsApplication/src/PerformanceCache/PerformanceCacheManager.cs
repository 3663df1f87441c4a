/*
 * Stores per-signature performance cache overrides for one application as a project object. Keys
 * of _performanceCacheOverrides are signature object guids, and each value says whether that
 * signature runs in the cache; the dictionary is serialized and deep-copied with the object.
 * UpdateOverride checks a requested setting against the signature's performance cache attribute
 * before it adds, changes or removes an entry. CheckRunInCache reads an entry back, so callers
 * test OverrideAvailable first. The parent checks limit placement to applications on qualifying
 * devices.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.OnlineHelp;
// using FenveZa.Elrevia.Plugins.ApplicationsProgramming.AssemblyAdmin; (no type of it is in the repository; nothing of it is used)
// using FenveZa.Elrevia.Plugins.ApplicationsProgramming.ValueObject; (no type of it is in the repository; nothing of it is used)
using FenveZa.ElreVia.Plugins.Common.Generic;
using System.Collections.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Utilities;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;
using _3S.ElreVia.DeviceObject;
// using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Device; (no type of it is in the repository; nothing of it is used)
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache
{
    [TypeGuid("{AA6A54BE-2CEA-490B-B0B2-298D047A7CB1}"),
    StorageVersion("1.3.91.9")]
    class PerformanceCacheManager : CTGenericObject2, IPerformanceCacheManager
    {
        /// <summary>
        /// A signature guid that is absent from the dictionary has no override recorded.
        /// </summary>
        [DefaultSerialization("PerformanceCacheOverrides"),
        StorageVersion("1.3.91.9"),
        DefaultDuplication(_3S.ElreVia.Core.Objects.DuplicationMethod.Deep)]
        private Dictionary<Guid, bool> _performanceCacheOverrides;

        /// <summary>
        /// Exposes the base generator's members through explicit IUniqueIdGenerator
        /// implementations, each forwarding its call unchanged.
        /// </summary>
        class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
        {
            public LocalUniqueIdGenerator()
            {
            }

            #region IUniqueIdGenerator Member Functions
            void IUniqueIdGenerator.Reset()
            {
                Reset();
            }

            long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
            {
                return GetNext(bMarkAsUsed);
            }

            void IUniqueIdGenerator.Use(long nId)
            {
                Use(nId);
            }

            bool IUniqueIdGenerator.IsUsed(long nId)
            {
                return IsUsed(nId);
            }

            void IUniqueIdGenerator.RestoreFromString(string st)
            {
                RestoreFromString(st);
            }

            string IUniqueIdGenerator.StoreToString()
            {
                return StoreToString();
            }
            #endregion
        }

        private IUniqueIdGenerator _uniqueIdGenerator = new LocalUniqueIdGenerator();

        public PerformanceCacheManager()
        {
            _performanceCacheOverrides = new Dictionary<Guid, bool>();
        }
        #region IObject interface member functions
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

        public bool AcceptsParentObject(IObject parentObject)
        {
            IDeviceObject dev = ProjectHelper.FindObjectAbove<IDeviceObject>(parentObject);

            // Accepted only when the parent itself is an ICTApplication and the device above it
            // passes DeviceHelper.IsMciGreaterThan1Point6 or DeviceHelper.IsCTDevelopmentDevice.
            return (dev != null) &&
                  (DeviceHelper.IsMciGreaterThan1Point6(dev) || DeviceHelper.IsCTDevelopmentDevice(dev.DeviceIdentification)) &&
                  (parentObject is ICTApplication);
        }

        public bool AcceptsChildObject(System.Type childObjectType)
        {
            return false;
        }

        /// <summary>
        /// Gives -1 for a rejected parent and 0 otherwise; the child objects are not examined.
        /// </summary>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (!AcceptsParentObject(parentObject))
            {
                return -1;
            }
            return 0;
        }
        #endregion

        #region IGenericObject interface member functions
        public IMetaObject MetaObject
        {
            get;
            set;
        }

        public Guid Namespace
        {
            get
            {
                return Guid.Empty;
            }
        }

        public bool CanRename
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region IArchivable interface member functions
        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }
        #endregion

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get
            {
                return _uniqueIdGenerator;
            }
        }

        /// <summary>
        /// Returns the live dictionary, so changes made through it bypass the attribute checks in
        /// UpdateOverride.
        /// </summary>
        public IDictionary<Guid, bool> PerformanceCacheOverrides
        {
            get
            {
                return _performanceCacheOverrides;
            }
        }

        public bool OverrideAvailable(Guid objectGuid)
        {
            return _performanceCacheOverrides.ContainsKey(objectGuid);
        }

        /// <summary>
        /// Throws InvalidOperationException when no entry exists for the guid.
        /// </summary>
        public bool CheckRunInCache(Guid objectGuid)
        {
            if (!OverrideAvailable(objectGuid))
            {
                throw new InvalidOperationException("No override available");
            }

            return _performanceCacheOverrides[objectGuid];
        }
        
        /// <summary>
        /// Attribute RunOutOfCache forbids true and RunInCache forbids false; both cases throw
        /// before anything changes.
        /// </summary>
        public void UpdateOverride(ISignature3 signature, bool runInCache)
        {
            var IECAttrib = PerformanceCacheHelper.GetAttrib(signature);
            if (IECAttrib == PerformanceCacheAttrib.RunOutOfCache && runInCache) 
            {
                throw new InvalidOperationException("The signature can never be run in the cache");
            }
            if (IECAttrib == PerformanceCacheAttrib.RunInCache && !runInCache)
            {
                throw new InvalidOperationException("The signature must always run in the cache");
            }
            
            // With an existing entry, true always overwrites it. False is stored as an explicit
            // false for RunOutOfCacheIfOverridden signatures and removes the entry for any other
            // attribute.
            if (OverrideAvailable(signature.ObjectGuid))
            {
                if (!runInCache)
                {
                    if (IECAttrib == PerformanceCacheAttrib.RunOutOfCacheIfOverridden)
                    {
                        _performanceCacheOverrides[signature.ObjectGuid] = false;
                    }
                    else
                    {
                        _performanceCacheOverrides.Remove(signature.ObjectGuid);
                    }
                }
                else
                {
                    _performanceCacheOverrides[signature.ObjectGuid] = true;
                }
            }
            else
            {
                // Without an entry, the request is added unless it asks for true on a
                // RunOutOfCacheIfOverridden signature, which leaves the dictionary unchanged.
                // Example: for such a signature, false adds {guid: false}, a later true sets it to
                // true, and a later false sets it back to false instead of removing it. Add cannot
                // hit a duplicate key here because OverrideAvailable was false.
                if (!runInCache || IECAttrib != PerformanceCacheAttrib.RunOutOfCacheIfOverridden)
                {
                    _performanceCacheOverrides.Add(signature.ObjectGuid, runInCache);
                }
            }
        }
    }
}
