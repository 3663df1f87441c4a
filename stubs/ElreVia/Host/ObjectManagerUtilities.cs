// Stand-in for the host platform: searches of the object tree, over the object manager.
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ObjectManagerUtilities;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{3F2E1D0C-9B8A-4765-A4B3-C2D1E0F9A8B7}")]
    public class ObjectManagerUtilities : IObjectManagerUtilities
    {
        private static IObjectManager ObjectMgr => SystemInstances.ObjectMgr;

        public List<IObject> GetAllObjects(int nProjectHandle, Type type) => GetAllObjects(nProjectHandle, type, Guid.Empty);

        public List<IObject> GetAllObjects(int nProjectHandle, Type type, Guid parentObjectGuid) =>
            GetAllMetaObjectStubs(nProjectHandle, type, parentObjectGuid).Select(s => ObjectMgr.GetObjectToRead(nProjectHandle, s.ObjectGuid).Object).ToList();

        public List<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type type, Guid parentObjectGuid)
        {
            IEnumerable<Guid> roots = parentObjectGuid == Guid.Empty
                ? ObjectMgr.GetAllObjects(nProjectHandle).Where(g => ObjectMgr.GetMetaObjectStub(nProjectHandle, g).ParentObjectGuid == Guid.Empty)
                : ObjectMgr.GetMetaObjectStub(nProjectHandle, parentObjectGuid).SubObjectGuids;
            var result = new List<IMetaObjectStub>();
            foreach (Guid guid in roots)
                Collect(nProjectHandle, guid, type, result);
            return result;
        }

        private static void Collect(int nProjectHandle, Guid guid, Type type, List<IMetaObjectStub> into)
        {
            IMetaObjectStub stub = ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
            if (type.IsAssignableFrom(stub.ObjectType))
                into.Add(stub);
            foreach (Guid child in stub.SubObjectGuids)
                Collect(nProjectHandle, child, type, into);
        }

        public IMetaObjectStub FindOwningObject(int nProjectHandle, Guid objectGuid, Type type)
        {
            IMetaObjectStub stub = ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            while (stub.ParentObjectGuid != Guid.Empty)
            {
                stub = ObjectMgr.GetMetaObjectStub(nProjectHandle, stub.ParentObjectGuid);
                if (type.IsAssignableFrom(stub.ObjectType))
                    return stub;
            }
            return null;
        }

        public IMetaObject FindObject(int nProjectHandle, Type type, string stName)
        {
            IMetaObjectStub stub = GetAllMetaObjectStubs(nProjectHandle, type, Guid.Empty).FirstOrDefault(s => string.Equals(s.Name, stName, StringComparison.OrdinalIgnoreCase));
            return stub == null ? null : ObjectMgr.GetObjectToRead(nProjectHandle, stub.ObjectGuid);
        }

        /// <summary>The search above goes through the whole project, below objects of every type.</summary>
        public IMetaObject FindObject(int nProjectHandle, Type type, string stName, List<Type> exceptTypes) => FindObject(nProjectHandle, type, stName);

        public int GetChildObjectCount(IObject parent, Type type) =>
            parent.MetaObject.SubObjectGuids.Count(g => type.IsAssignableFrom(ObjectMgr.GetMetaObjectStub(parent.MetaObject.ProjectHandle, g).ObjectType));

        public bool HaveSameParent(IMetaObjectStub first, IMetaObjectStub second, Type type)
        {
            IMetaObjectStub a = FindOwningObject(first.ProjectHandle, first.ObjectGuid, type);
            IMetaObjectStub b = FindOwningObject(second.ProjectHandle, second.ObjectGuid, type);
            return a != null && b != null && a.ProjectHandle == b.ProjectHandle && a.ObjectGuid == b.ObjectGuid;
        }

        public string GetFullApplicationName(IMetaObjectStub application)
        {
            var names = new List<string>();
            for (IMetaObjectStub stub = application; stub != null;
                stub = stub.ParentObjectGuid == Guid.Empty ? null : ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, stub.ParentObjectGuid))
                names.Insert(0, stub.Name);
            return string.Join(".", names);
        }
    }
}
