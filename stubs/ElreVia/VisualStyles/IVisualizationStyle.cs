// Stand-in for the host platform: a visualization style: its entries (colours, fonts, values) by key, and which style
// and version it is.
namespace _3S.ElreVia.VisualStyles
{
    public interface IVisualizationStyle
    {
        IVisualizationStyleIdentification Identification { get; }

        bool TryGetEntry(string stKey, out IVisualizationStyleEntry entry);
    }
}
