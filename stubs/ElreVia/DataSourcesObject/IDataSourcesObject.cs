// Stand-in for the host platform: the data sources manager below an application (holds its data sources).
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.DataSourcesObject
{
    public interface IDataSourcesObject : IObject
    {
    }
}
