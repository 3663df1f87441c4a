// Stand-in for the host platform: a renderer that knows which visualizations it draws.
namespace _3S.ElreVia.VisualEditor
{
    public interface IVisuUsageChecker
    {
    }
}
