// Stand-in for the host platform: the host parameters of a connector, kept by the connector, with
// its sections; its string table's texts are their defaults. Update brackets change nothing here.
using System.Linq;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    public class ParameterSet : IParameterSet5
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
            DeviceParameter parameter = DataElement.Create(new DeviceParameter(lParameterId, null), lParameterId.ToString(), stName, stType, null, DeviceRepository.Instance?.GetTypes(_connector.Device?.DeviceIdentification));
            parameter._onlineAccess = onlineAccess;
            parameter._offlineAccess = offlineAccess;
            parameter._channelType = channelType;
            parameter.Connector = _connector;
            _connector._parameters = _connector._parameters.Concat(new[] { parameter }).ToArray();
            return parameter;
        }

        public IStringTable StringTable { get; } = new StringTable();

        public IParameterSection2[] GetTopLevelSections() => _connector._sections
            .Where(s => s.IndexOf(ParameterSection.Separator) < 0)
            .Select(s => (IParameterSection2)new ParameterSection(_connector, s)).ToArray();

        public IParameterSection2 AddParameterSection(IStringRef name, IStringRef description, int nPosition) => _connector.AddSection(name.Default);

        /// <summary>As the other AddParameter, in the section (null: outside every section); a
        /// structure type of the device's description gives the components.</summary>
        public IParameter AddParameter(long lParameterId, IStringRef name, IStringRef description, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType, IParameterSection section)
        {
            var parameter = (DeviceParameter)AddParameter(lParameterId, name?.Default, onlineAccess, offlineAccess, channelType, stType);
            parameter.MoveToSection(section);
            return parameter;
        }

        public void BeginUpdate()
        {
        }

        public void EndUpdate()
        {
        }

        /// <summary>The parameters, in their order.</summary>
        public System.Collections.IEnumerator GetEnumerator() => _connector._parameters.GetEnumerator();

        public int Count => _connector._parameters.Length;

        public IParameter this[int nIndex] => _connector._parameters[nIndex];
    }
}
