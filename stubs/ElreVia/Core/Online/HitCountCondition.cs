// Stand-in for the host platform: when a breakpoint with a hit count stops the application.

namespace _3S.ElreVia.Core.Online
{
    public enum HitCountCondition
    {
        Always,
        Equal,
        Multiple,
        GreaterOrEqual,
    }
}
