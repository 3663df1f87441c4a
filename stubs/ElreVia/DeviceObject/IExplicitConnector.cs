// Stand-in for the host platform: a connector that stands in the project tree as an object of its own.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.DeviceObject
{
    public interface IExplicitConnector : IConnector, IObject
    {
        /// <summary>The interfaces a device inserted at the position below the connector may have.</summary>
        string[] GetPossibleInterfacesForInsert(int nInsertPosition);
    }
}
