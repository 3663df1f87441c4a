// Stand-in for the host platform: a node of the device tree: an object of the project; a folder
// object is a folder node.
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.Host
{
    public class SVNode : ISVNode
    {
        public SVNode(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public Type ObjectType => GetMetaObjectStub().ObjectType;

        public bool IsFolder => typeof(IFolderObject).IsAssignableFrom(ObjectType);

        public ISVNode Parent
        {
            get
            {
                Guid parent = GetMetaObjectStub().ParentObjectGuid;
                return parent == Guid.Empty ? null : new SVNode(ProjectHandle, parent);
            }
        }

        public string Name => GetMetaObjectStub().Name;

        public IMetaObjectStub GetMetaObjectStub() => SystemInstances.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid);

        public IMetaObject GetObjectToRead() => SystemInstances.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);

        public void AddObject(Guid objectGuid, IObject obj, string stName, int nIndex) => SystemInstances.ObjectMgr.AddObject(ProjectHandle, ObjectGuid, objectGuid, obj, stName, nIndex);
    }
}
