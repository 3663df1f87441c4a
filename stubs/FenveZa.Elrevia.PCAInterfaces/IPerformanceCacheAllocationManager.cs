// Stand-in for the maker's performance-cache allocation contracts: which POUs of an application
// run in the performance cache.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;

namespace FenveZa.Elrevia.PCAInterfaces
{
    public interface IPerformanceCacheAllocationManager
    {
        IEnumerable<ISignature7> AllocatedSignatures { get; set; }

        void Initialize(Guid appGuid, bool populateSignatures);

        bool CanRunInCache(ISignature signature);
    }
}
