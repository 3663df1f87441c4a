// Stand-in for the host platform: the connector of a module; writable opens its device for
// modification through the object manager (once), Save hands it back as modified, Dispose without
// Save hands it back unannounced.
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    public class IoModuleEditorHelper : IIoModuleEditorHelper
    {
        private readonly DeviceConnector _connector;
        private IMetaObject _toModify;

        public IoModuleEditorHelper(DeviceConnector connector)
        {
            _connector = connector;
        }

        /// <summary>Null for a module that is no connector.</summary>
        public IConnector GetConnector(bool bToModify)
        {
            IMetaObject meta = _connector?.Device?.MetaObject;
            if (bToModify && _toModify == null && meta != null)
                _toModify = SystemInstances.ObjectMgr.GetObjectToModify(meta.ProjectHandle, meta.ObjectGuid);
            return _connector;
        }

        public void Save(bool bCommit, IEditor editor) => Release(true);

        public void Dispose() => Release(false);

        private void Release(bool bModified)
        {
            if (_toModify != null)
                SystemInstances.ObjectMgr.SetObject(_toModify, bModified, null);
            _toModify = null;
        }
    }
}
