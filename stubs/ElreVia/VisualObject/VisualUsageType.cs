// Stand-in for the host platform: what a visualization is used as (a plain visualization, a dialog of the input
// handling, a login dialog, a package, …).
namespace _3S.ElreVia.VisualObject
{
    public enum VisualUsageType
    {
        None,
        Visualization,
        Numpad,
        InputGenerated,
        Package,
        Behind,
        Login,
    }
}
