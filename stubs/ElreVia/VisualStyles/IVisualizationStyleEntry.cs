// Stand-in for the host platform: an entry of a visualization style (a colour or a font under its key).
namespace _3S.ElreVia.VisualStyles
{
    public interface IVisualizationStyleEntry
    {
        string Key { get; }

        string LocalizedKey { get; }

        VisualizationStyleEntryType Type { get; }

        object Value { get; }
    }
}
