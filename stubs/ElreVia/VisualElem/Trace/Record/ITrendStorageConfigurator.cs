// Stand-in for the host platform: the trend storage configurator: what a trend recording page edits.
namespace _3S.ElreVia.VisualElem.Trace.Record
{
    public interface ITrendStorageConfigurator
    {
    }
}
