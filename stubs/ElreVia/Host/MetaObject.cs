// Stand-in for the host platform: an object held by the object manager, with its place in the tree.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.Host
{
    public class MetaObject : IMetaObject, IMetaObjectStub
    {
        private readonly List<Guid> _children = new List<Guid>();

        internal MetaObject(int nProjectHandle, Guid guidObject, Guid guidParent, string stName, IObject obj)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = guidObject;
            ParentObjectGuid = guidParent;
            Name = stName;
            Object = obj;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public Guid ParentObjectGuid { get; }

        public string Name { get; }

        public IObject Object { get; }

        public Type ObjectType => Object.GetType();

        public Guid[] SubObjectGuids => _children.ToArray();

        internal void AddChild(Guid guid, int nIndex)
        {
            _children.Insert(nIndex < 0 || nIndex > _children.Count ? _children.Count : nIndex, guid);
        }
    }
}
