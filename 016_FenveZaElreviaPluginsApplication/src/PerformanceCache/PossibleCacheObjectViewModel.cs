using System;
using _3S.ElreVia.Core.LanguageModel;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache
{
    /// <summary>
    /// One POU of the performance cache view: its name, and whether it runs in the cache (the
    /// application's override where the cache manager holds one, else the POU's attribute).
    /// </summary>
    public class PossibleCacheObjectViewModel
    {
        private readonly IPerformanceCacheManager _manager;

        public PossibleCacheObjectViewModel(ISignature3 signature, Guid applicationGuid, IPerformanceCacheManager manager)
        {
            Signature = signature;
            ApplicationGuid = applicationGuid;
            _manager = manager;
        }

        public ISignature3 Signature { get; }

        public Guid ApplicationGuid { get; }

        public string Name => Signature.OrgName;

        public bool RunsInCache
        {
            get
            {
                if (_manager != null && _manager.OverrideAvailable(Signature.ObjectGuid))
                {
                    return _manager.CheckRunInCache(Signature.ObjectGuid);
                }

                PerformanceCacheAttrib attrib = PerformanceCacheHelper.GetAttrib(Signature);
                return attrib == PerformanceCacheAttrib.Always || attrib == PerformanceCacheAttrib.Default;
            }
        }
    }
}
