// Stand-in for the host platform: the EtherCAT configurator's service for other plug-ins.
namespace _3S.ElreVia.DeviceEditorEthercat
{
    public interface IETCNotification
    {
    }
}
