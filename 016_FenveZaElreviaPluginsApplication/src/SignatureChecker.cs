using System;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.LanguageModel;
// using _3S.ElreVia.TargetSettings; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.DeviceObject;
// using _3S.ElreVia.Common; (not in the host stand-in; nothing of it is used)

using FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache;
using FenveZa.Elrevia.PCAInterfaces;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// Decides per call signature whether code goes to the performance cache, either through a
    /// manual cache manager found under the application or through the automatic allocator, never
    /// both.
    /// </summary>
    class SignatureChecker
    {
        /// <summary>
        /// Performance Cache allocation for CASE calls
        /// </summary>
        private IPerformanceCacheManager _cacheManager;
        private IPerformanceCacheAllocationManager _cacheAllocationManager;
        internal Guid ApplicationGuid
        {
            get;
            private set;
        }
        /// <summary>
        /// Not read by the code shown here.
        /// </summary>
        private Guid _pcaId = new Guid("{916AD111-4665-477D-8944-8C1551C9902D}");
        /// <summary>
        /// True if the application uses the 'allocator', otherwise false (either manual allocation or not supported device)
        /// </summary>
        internal bool UsesPerformnceCacheAllocator
        {
            get
            {
                return _cacheAllocationManager != null;
            }
        }

        /// <summary>
        /// Public setter to manually override this and force the use of allocator
        ///  ONLY FOR MODULAR DEVICES
        /// </summary>
        internal bool SupportPerformanceCache
        {
            get;
            set;
        }

        /// <summary>
        /// With an empty application guid nothing is looked up, so SupportPerformanceCache stays
        /// false and neither manager is set, and both checks below return false.
        /// </summary>
        internal SignatureChecker(Guid applicationGuid)
        {
            this.ApplicationGuid = applicationGuid;

            if (this.ApplicationGuid != Guid.Empty)
            {
                var projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                var meta = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, this.ApplicationGuid);

                var device = ProjectHelper.FindObjectAbove<IDeviceObject>(meta);
                // The device lookup can yield null; the development-device test is handed a null
                // identification in that case through the null-conditional.
                this.SupportPerformanceCache = DeviceHelper.IsMciGreaterThan1Point6(device)
                                               || DeviceHelper.IsCTDevelopmentDevice(device?.DeviceIdentification);


                // If several children are cache managers, the last one read wins.
                foreach (var childId in meta.SubObjectGuids)
                {
                    var childStub = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, childId);

                    if (childStub != null && typeof(IPerformanceCacheManager).IsAssignableFrom(childStub.ObjectType))
                    {
                        IMetaObject child = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, childId);
                        this._cacheManager = child.Object as IPerformanceCacheManager;
                    }
                }

                // The allocator is only created when no manual cache manager exists, which keeps
                // the two allocation methods mutually exclusive.
                if (this._cacheManager == null && this.SupportPerformanceCache && DeviceHelper.SupportsAutoCacheAllocation(device))
                {
                    this._cacheAllocationManager = this.GetAllocationManager();

                    // The null-conditional keeps a failed allocator creation from throwing here;
                    // UsesPerformnceCacheAllocator then reports false.
                    this._cacheAllocationManager?.Initialize(applicationGuid, true);
                }
            }
        }

        private IPerformanceCacheAllocationManager GetAllocationManager()
        {
            return new FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache.Allocator.PerformanceCacheAllocationManager();
        }

        /// <summary>
        /// Not called by the constructor, which asks DeviceHelper instead; this copy also consults
        /// _cacheManager, so it gives case 4 only after the manager lookup has run.
        /// </summary>
        private bool SupportsAutoAllocation(IDeviceObject projectDevice)
        {
            var extFeatures = DeviceHelper.DeviceInterpreter.GetCTDeviceExtendedFeatures(projectDevice.DeviceInfo);

            /// The manual and automated allocation are mutually exclusive.
            /// But due to a DTM error, named DPF-112, we can't rely on the
            /// extFeatures.SupportsAutoCacheAllocation value true being
            /// correct because for M700/750/200/100, this is incorrectly
            /// set to true.  This is the only device family that supports
            /// auto cache allocation and they don't support the manual
            /// cache allocation method.  Given that, 1. check if the
            /// device supports auto cache allocation, and 2. if the device
            /// does support auto cache allocation, check if the device supports
            /// manual cache allocation because if it does, then we are dealing
            /// with bad DTM deviceinfo for M700/750/200/100.  Then:
            /// 1) if the device doesn't support auto cache allocation and no
            ///    manual cache manager exists, return false
            /// 2) if the device doesn't support auto cache allocation and a
            ///    manual cache manager exists, then return false (this can
            ///    never happen since extFeatures.SupportsAutoCacheAllocation
            ///    is false).
            /// 3) if the device does support auto cache allocation and the
            ///    device doesn't support manual cache allocation (i.e., the device
            ///    is an M700/750/200/100 then return true to ensure a correct CTD file
            /// 4) if the device does support auto cache allocation and the
            ///    device does support manual cache allocation, then return false
            ///    because our device extended properties are wrong (dpf-112) and
            ///    we're dealing with M671 family hopefully.
            if (extFeatures?.SupportsAutoCacheAllocation == true)
            {
                /// ensure case 4
                if (extFeatures.SupportsManualCacheAllocation)
                {
                    // With manual allocation supported but no manager present, control falls
                    // through to case 3 and returns true.
                    if (this._cacheManager != null)
                        return false;
                }

                /// ensure case 3
                return true;
            }

            return false;
        }

        /// <summary>
        ///  Determine if the passed .net type should be added to the xml dom or added to the performance
        ///  cache manager
        /// </summary>
        /// <param name="signature">
        ///  ISignature3 leaf object describing POU or function to be called
        /// </param>
        internal bool CheckAllocateToPerformanceCache(ISignature3 signature)
        {
            // Only the automatic allocator decides here; a manual cache manager is not consulted.
            return this.SupportPerformanceCache && this._cacheAllocationManager != null
                   && this._cacheAllocationManager.CanRunInCache(signature);
        }

        /// <summary>
        /// Determine if the ISignature3 node is allocated to the performance
        ///  cache or not
        /// </summary>
        /// <param name="signiture">
        /// object defining the POU or method to be called
        /// </param>
        internal bool CheckAddToPerformanceCache(ISignature3 signiture)
        {
            // Can't run in cache anyway
            if (!this.SupportPerformanceCache || !PerformanceCacheHelper.CanRunInCache(signiture))
            {
                return false;
            }

            // Order matters: the generic capability check above runs first, and an Invalid
            // attribute vetoes even a manual override.
            PerformanceCacheAttrib pcAttrib = PerformanceCacheHelper.GetAttrib(signiture);

            if (pcAttrib == PerformanceCacheAttrib.Invalid)
            {
                return false;
            }

            // A manual per-object override takes precedence over the attribute-based default.
            if (this._cacheManager != null && this._cacheManager.OverrideAvailable(signiture.ObjectGuid))
            {
                return this._cacheManager.CheckRunInCache(signiture.ObjectGuid);
            }

            /// PRQA S 3415 1
            return (pcAttrib == PerformanceCacheAttrib.Cyclic || pcAttrib == PerformanceCacheAttrib.Background);
        }
    }
}
