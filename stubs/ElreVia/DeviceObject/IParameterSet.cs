// Stand-in for the host platform: the parameters of a connector, by id.
namespace _3S.ElreVia.DeviceObject
{
    public interface IParameterSet : IConnectorParameterSet, System.Collections.IEnumerable
    {
        /// <summary>Null when the set has no parameter with the id.</summary>
        IParameter GetParameter(long lParameterId);

        bool Contains(long lParameterId);

        /// <summary>The number of parameters; the indexer gives them in their order.</summary>
        int Count { get; }

        IParameter this[int nIndex] { get; }

        void RemoveParameter(long lParameterId);

        IParameter AddParameter(long lParameterId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType);
    }
}
