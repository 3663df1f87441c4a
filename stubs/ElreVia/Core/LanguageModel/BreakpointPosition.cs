// Stand-in for the host platform: where in a node's code a breakpoint is.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum BreakpointPosition
    {
        START,
    }
}
