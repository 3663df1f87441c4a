// Stand-in for the host platform: where a set of options is kept.
namespace _3S.ElreVia.Core.Options
{
    public enum OptionRoot
    {
        Project,
    }
}
