// Stand-in for the host platform: one version of the call expression interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICallExpression2 : ICallExpression
    {
        /// <summary>The breakpoint of the call itself (before its parameters).</summary>
        IBreakpoint SetCallBreakpoint(int nIndex, BreakpointPosition position);
    }
}
