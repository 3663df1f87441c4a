// Stand-in for the host platform: the check of which visualizations are used (as dialogs, in frames), keeping its
// findings for one check run; no member of it is called here.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisuUsageCheckerCached
    {
    }
}
