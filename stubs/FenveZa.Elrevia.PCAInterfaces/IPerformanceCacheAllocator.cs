// Stand-in for the maker's performance-cache allocation contracts: chooses the POUs that fill the
// performance cache.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;

namespace FenveZa.Elrevia.PCAInterfaces
{
    public interface IPerformanceCacheAllocator
    {
        List<ISignature7> AllocatePOUsToCache(Guid AppObjId, IEnumerable<ISignature7> sigs, int MaxCacheBytes);

        IEnumerable<ISignature7> SearchSignatures(Guid appGuid);
    }
}
