// Stand-in for the host platform: the host's helper namespace; the parts only name it in a using line, so it holds no members.
namespace _3S.ElreVia.Core.Helper
{
    public static class Helpers
    {
    }
}
