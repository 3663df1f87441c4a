// Stand-in for the host platform: a connector of a description being built.
namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public interface IBuilderConnector
    {
        void SetConnectorRole(ConnectorRole role);

        void SetConnectorId(int nConnectorId);

        /// <summary>A parameter of the connector's host parameter set.</summary>
        IBuilderParameter AddParameter(long lParameterId, string stType, IBuilderStringRef name, IBuilderValueType value);
    }
}
