// Stand-in for the host platform: a trend storage configurator that hands out the trend recording it edits.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.VisualElem.Trace.Record
{
    public interface ITrendStorageConfigurator3 : ITrendStorageConfigurator
    {
        IObject GetTrendStorageObject();
    }
}
