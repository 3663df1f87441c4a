// Stand-in for the maker's performance-cache allocation contracts: a compiled POU as the allocator
// weighs it.
using _3S.ElreVia.Core.LanguageModel;

namespace FenveZa.Elrevia.PCAInterfaces
{
    public interface IAllocatorSignatureObject
    {
        ISignature7 Signature { get; }

        int CodeSizeBytes { get; }

        int VarSizeBytes { get; }

        int ReferenceCount { get; set; }

        int CodeAndVarSizeBytes { get; }

        int CachePriority { get; }

        string Name { get; }
    }
}
