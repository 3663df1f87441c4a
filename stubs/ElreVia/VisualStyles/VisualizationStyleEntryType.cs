// Stand-in for the host platform: the kind of an entry of a visualization style.
namespace _3S.ElreVia.VisualStyles
{
    public enum VisualizationStyleEntryType
    {
        Color,
        Font
    }
}
