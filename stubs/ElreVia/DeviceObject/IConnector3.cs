// Stand-in for the host platform: one version of the Connector interface.
namespace _3S.ElreVia.DeviceObject
{
    public interface IConnector3 : IConnector
    {
        /// <summary>The device at the top of the device tree that runs the connector's IO (the controller).</summary>
        IDeviceObject GetHost();
    }
}
