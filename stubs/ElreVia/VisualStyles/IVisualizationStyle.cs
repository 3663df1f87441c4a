// Stand-in for the host platform: a visualization style (no member of it is called here).
namespace _3S.ElreVia.VisualStyles
{
    public interface IVisualizationStyle
    {
    }
}
