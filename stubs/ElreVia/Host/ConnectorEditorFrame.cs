// Stand-in for the host platform: the device editor's frame around the connector editors of one
// device. A connector to modify opens the device for modification (once); Save hands it back to
// the object manager as modified. Parameter changes are not reported here.
using System;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    public class ConnectorEditorFrame : IConnectorEditorFrame2, IParameterSetEditorFrame
    {
        private readonly int _nProjectHandle;
        private readonly Guid _objectGuid;
        private IMetaObject _toModify;

        public ConnectorEditorFrame(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
        }

        public event ParameterChangedEventHandler ParameterChanged;

        public IConnector GetConnector(int nConnectorId, bool bToModify)
        {
            if (bToModify && _toModify == null)
                _toModify = SystemInstances.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
            IMetaObject mo = _toModify ?? SystemInstances.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
            return ((IDeviceObject)mo.Object).Connectors.FirstOrDefault(c => c.ConnectorId == nConnectorId);
        }

        public IDeviceObject GetAssociatedDeviceObject(bool bToModify)
        {
            if (bToModify && _toModify == null)
                _toModify = SystemInstances.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
            return (IDeviceObject)(_toModify ?? SystemInstances.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid)).Object;
        }

        /// <summary>The frame of the stand-in stands in no editor view.</summary>
        public _3S.ElreVia.Core.Views.IEditorView Editor => null;

        /// <summary>Ends the modification that a connector to modify began.</summary>
        public void Save()
        {
            if (_toModify != null)
                SystemInstances.ObjectMgr.SetObject(_toModify, true, null);
            _toModify = null;
        }
    }
}
