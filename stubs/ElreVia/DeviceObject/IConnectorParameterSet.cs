// Stand-in for the host platform: the parameters of a connector as its editors see them.
namespace _3S.ElreVia.DeviceObject
{
    public interface IConnectorParameterSet
    {
        IParameter GetParameter(long lParameterId);
    }
}
