// Stand-in for the host platform: the logic-object namespace. Parts import it, but none calls a
// type from it yet; this empty class only makes the namespace known.
namespace _3S.ElreVia.LogicObject
{
    internal static class LogicObjectNamespace
    {
    }
}
