// Stand-in for the host platform: the allocation of one data area.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IMemoryManager
    {
        /// <summary>The bytes allocated in the area (with padding).</summary>
        int SizeAllocated { get; }
    }
}
