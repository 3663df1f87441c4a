// Stand-in for the host platform: a data source (a remote device's data read through the data sources manager).
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DataSourcesObject.Provider;

namespace _3S.ElreVia.DataSourcesObject
{
    public interface IDataSourceObject : IObject
    {
        /// <summary>What the last browse of the source found beside its variables (e.g. its alarm configuration).</summary>
        IEnumerable<IAdditionalBrowseInfo> LastAdditionalBrowseInfoResult { get; }
    }
}
