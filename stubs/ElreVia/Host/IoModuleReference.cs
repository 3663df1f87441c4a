// Stand-in for the host platform: a module of the IO tree: a connector of a device, or the device an
// iterator of a device starts at (its children: its child connectors, or its parent connectors when
// it has none).
using System.Linq;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    public class IoModuleReference : IIoModuleReference
    {
        private readonly DeviceConnector _connector;
        private readonly DeviceObject _device;

        public IoModuleReference(DeviceConnector connector)
        {
            _connector = connector;
        }

        public IoModuleReference(DeviceObject device)
        {
            _device = device;
        }

        public bool IsConnector => _connector != null;

        public IIoModuleEditorHelper CreateEditorHelper() => new IoModuleEditorHelper(_connector);

        /// <summary>Null at the top of the tree.</summary>
        internal IoModuleReference Parent
        {
            get
            {
                if (_connector == null)
                    return null;
                if (_connector.Parent is DeviceConnector parent)
                    return new IoModuleReference(parent);
                return _connector.Device == null ? null : new IoModuleReference(_connector.Device);
            }
        }

        internal IoModuleReference[] Children
        {
            get
            {
                if (_connector != null)
                    return _connector.Children.OfType<DeviceConnector>().Select(c => new IoModuleReference(c)).ToArray();
                var connectors = _device.Connectors.OfType<DeviceConnector>().ToList();
                var top = connectors.Where(c => c.ConnectorRole == ConnectorRole.Child).ToList();
                return (top.Count > 0 ? top : connectors).Select(c => new IoModuleReference(c)).ToArray();
            }
        }

        public override bool Equals(object obj) => obj is IoModuleReference other && ReferenceEquals(other._connector, _connector) && ReferenceEquals(other._device, _device);

        public override int GetHashCode() => (_connector as object ?? _device)?.GetHashCode() ?? 0;
    }
}
