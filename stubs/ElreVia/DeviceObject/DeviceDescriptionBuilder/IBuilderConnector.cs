// Stand-in for the host platform: a connector of a description being built.
namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderConnector
    {
        void SetConnectorRole(ConnectorRole role);

        void SetConnectorId(int nConnectorId);

        /// <summary>A parameter of the connector's host parameter set.</summary>
        IBuilderParameter AddParameter(long lParameterId, string stType, IBuilderStringRef name, IBuilderValueType value);
        /// <summary>A section of the connector's parameters, named.</summary>
        IBuilderParameterSection AddParameterSection(IBuilderStringRef name);
        /// <summary>The connector of the parent device a child connector stands below (-1: the device's own).</summary>
        void SetHostPath(int nHostPath);
        void SetInterfaceName(IBuilderStringRef name);
    }
}
