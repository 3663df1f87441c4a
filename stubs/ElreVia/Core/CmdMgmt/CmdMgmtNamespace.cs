// Stand-in for the host platform: the command-management namespace. Parts import it, but none calls a type from
// it yet; this empty class only makes the namespace known.
namespace _3S.ElreVia.Core.CmdMgmt
{
    internal static class CmdMgmtNamespace
    {
    }
}
