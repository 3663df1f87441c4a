// Stand-in for the host platform: the online namespace. Parts import it, but none calls a type from
// it yet; this empty class only makes the namespace known.
namespace _3S.ElreVia.Online
{
    internal static class OnlineNamespace
    {
    }
}
