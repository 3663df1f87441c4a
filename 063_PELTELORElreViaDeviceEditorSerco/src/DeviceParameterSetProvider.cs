/*
 * Hands editor pages the parameter set and the host device of the edited device, reading both
 * through the editor frame's device object and its first connector.
 */
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    #region class DeviceParameterSetProvider

    class DeviceParameterSetProvider : IParameterSetProvider
    {
        public DeviceParameterSetProvider(IDeviceEditorFrame deviceEditor)
        {
            _deviceEditor = deviceEditor;
        }
        public IParameterSet GetParameterSet(bool bToModify)
        {
            IDeviceObject device = _deviceEditor.GetDeviceObject(bToModify);
            if (device == null)
                return null;
            // The device must have at least one connector, because the first one is indexed
            // directly.
            return device.Connectors[0].HostParameterSet;
        }

        public IDeviceObject GetHost()
        {
            try
            {
                // If the cast to IConnector3 or the lookup throws, the device object itself is
                // returned as the host.
                return ((IConnector3)_deviceEditor.GetDeviceObject(false).Connectors[0]).GetHost();
            }
            catch { }
            return _deviceEditor.GetDeviceObject(false);
        }
        IDeviceEditorFrame _deviceEditor;
    }
    #endregion
}
