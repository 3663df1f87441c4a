// Stand-in for the host platform: an application of a device; it runs on the nearest device above it.
using System;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{4A3B2C1D-5E6F-4071-8293-A4B5C6D7E8F9}")]
    public class ApplicationObject : PlainObject, IApplicationObject4, IOnlineApplicationObject
    {
        public string Name => MetaObject?.Name;

        public string ApplicationName => Name;

        public Guid DeviceGuid
        {
            get
            {
                for (Guid guid = MetaObject?.ParentObjectGuid ?? Guid.Empty; guid != Guid.Empty;)
                {
                    IMetaObjectStub parent = SystemInstances.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, guid);
                    if (typeof(IDeviceObject).IsAssignableFrom(parent.ObjectType))
                        return guid;
                    guid = parent.ParentObjectGuid;
                }
                return Guid.Empty;
            }
        }

        public Guid ApplicationGuid => MetaObject?.ObjectGuid ?? Guid.Empty;
    }
}
