// Stand-in for the host platform: one version of the CompileContext interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompileContext13 : ICompileContext10
    {
        ISignature[] AllSignatures { get; }

        /// <summary>The breakpoint whose code starts at the offset of the area, and the POU it is in (null: none starts there).</summary>
        IBreakpoint GetBreakpointByCodePosition(ushort nArea, uint nOffset, ref ICompiledPOU compiledPou);

        IDataManager GetDataManager();

        /// <summary>The allocation in one data area.</summary>
        IMemoryManager GetMemoryManager(ushort nArea);
    }
}
