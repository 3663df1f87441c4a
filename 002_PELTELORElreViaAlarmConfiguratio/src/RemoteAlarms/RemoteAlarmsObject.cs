using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms
{
    /// <summary>The remote devices whose alarms this alarm configuration shows.</summary>
    [TypeGuid("{B16F2C84-7A3E-4D91-8E5B-C2D4F6A8E039}")]
    [StorageVersion("3.5.16.0")]
    internal sealed class RemoteAlarmsObject : AlarmConfigurationChildObject, IRemoteAlarmsObject
    {
        [DefaultSerialization("RemoteDevices")]
        [StorageVersion("3.5.16.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private IRemoteDevice[] _remoteDevices = new IRemoteDevice[0];

        public Guid Namespace => Guid.Empty;

        public IRemoteDevice[] RemoteDevices => _remoteDevices;

        /// <summary>
        /// Takes the configuration's language model again, with the remote devices counted in (the
        /// configuration's code reads them).
        /// </summary>
        internal void PutLanguageModel()
        {
            if (_metaObject != null && APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid).Object is AlarmConfigurationObject configuration)
                configuration.PutLanguageModel();
        }
    }
}
