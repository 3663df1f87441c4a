// Stand-in for the host platform: the host parameters of a connector, kept by the connector.
using System.Linq;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    public class ParameterSet : IParameterSet2
    {
        private readonly DeviceConnector _connector;

        public ParameterSet(DeviceConnector connector)
        {
            _connector = connector;
        }

        public IParameter GetParameter(long lParameterId) => _connector._parameters.FirstOrDefault(p => p.Id == lParameterId);

        public bool Contains(long lParameterId) => GetParameter(lParameterId) != null;

        public void RemoveParameter(long lParameterId) => _connector._parameters = _connector._parameters.Where(p => p.Id != lParameterId).ToArray();

        /// <summary>A new parameter of the type with its zero value; an existing id is replaced.</summary>
        public IParameter AddParameter(long lParameterId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType)
        {
            RemoveParameter(lParameterId);
            DeviceParameter parameter = DataElement.Create(new DeviceParameter(lParameterId, null), stName, stName, stType, null, null);
            _connector._parameters = _connector._parameters.Concat(new[] { parameter }).ToArray();
            return parameter;
        }
    }
}
