// Stand-in for the host platform: the object manager's record of one object.
using System;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.Host
{
    public class MetaObject : IMetaObject
    {
        internal MetaObject(int nProjectHandle, Guid objectGuid, Guid parentObjectGuid, string stName, IObject obj, bool bToModify)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            ParentObjectGuid = parentObjectGuid;
            Name = stName;
            Object = obj;
            IsToModify = bToModify;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public Guid ParentObjectGuid { get; }

        public string Name { get; }

        public Type ObjectType => Object.GetType();

        public IObject Object { get; }

        public bool IsToModify { get; internal set; }
    }
}
