// Stand-in for the host platform: offers the Modbus TCP slave page for a slave's connector (the child
// connector of interface ModbusTCP).
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{6E3A9D17-4B52-4C8E-9F01-A7D2C5B83E64}")]
    public class ModbusTcpSlaveEditorFactory : IConnectorEditorFactory
    {
        public int GetMatch(IDeviceObject deviceObject, IConnector connector) =>
            connector.Interface == "ModbusTCP" && connector.ConnectorRole == ConnectorRole.Child ? 100 : -1;

        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter) => new ModbusTcpSlavePage(connector);
    }
}
