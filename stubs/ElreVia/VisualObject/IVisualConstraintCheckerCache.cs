// Stand-in for the host platform: what one run of the visualization checks keeps for its checks.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualConstraintCheckerCache
    {
    }
}
