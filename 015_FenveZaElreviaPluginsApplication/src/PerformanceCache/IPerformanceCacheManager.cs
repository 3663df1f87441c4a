/*
 * An object that keeps run-in-cache overrides keyed by object Guid, reports whether an override
 * exists and whether an object runs in cache, and updates an override from a signature.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache
{
    public interface IPerformanceCacheManager : IObject
    {
        IDictionary<Guid, bool> PerformanceCacheOverrides { get; }

        bool OverrideAvailable(Guid objectGuid);

        bool CheckRunInCache(Guid objectGuid);

        void UpdateOverride(ISignature3 signature, bool runInCache);
    }
}
