// Stand-in for the host platform: the groups of the visualizations' user management.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisuGroupList
    {
    }
}
