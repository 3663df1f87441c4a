// Stand-in for the host platform: one version of the RISC compiled-code interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscCompiledCode4 : IRiscCompiledCode3
    {
        /// <summary>The breakpoint defined that no instruction has taken yet, or null.</summary>
        IBreakpoint PendingBreakpoint { get; }
    }
}
