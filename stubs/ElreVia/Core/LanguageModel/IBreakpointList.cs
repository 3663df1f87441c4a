// Stand-in for the host platform: the breakpoints of a POU's code.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IBreakpointList
    {
        /// <summary>The breakpoint at the code offset, or null.</summary>
        IBreakpoint GetByCodePosition(int nCodePosition);
    }
}
