// Stand-in for the host platform: the object manager: holds projects and their objects in memory.
// An object is one instance; reading gives it as it is, modifying gives it marked as to modify
// until SetObject hands it back; then the frame reloads the other editors of the object.
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{E5C83FB2-0210-48FF-B17C-C38548E9AD3D}")]
    [SystemInterface("_3S.ElreVia.Core.Objects.IObjectManager")]
    public class ObjectManager : IObjectManager22
    {
        private readonly Dictionary<int, List<MetaObject>> _projects = new Dictionary<int, List<MetaObject>>();

        /// <summary>Creates an empty project and returns its handle.</summary>
        public int NewProject()
        {
            int handle = _projects.Count + 1;
            _projects[handle] = new List<MetaObject>();
            return handle;
        }

        public Guid AddObject(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex)
        {
            List<MetaObject> objects = Project(nProjectHandle);
            if (parentObjectGuid != Guid.Empty)
                Find(nProjectHandle, parentObjectGuid);
            if (objects.Any(m => m.ObjectGuid == objectGuid))
                throw new ArgumentException("The project holds an object with this guid already.", nameof(objectGuid));
            var meta = new MetaObject(nProjectHandle, objectGuid, parentObjectGuid, stName, obj, false);
            obj.MetaObject = meta;
            objects.Insert(nIndex < 0 || nIndex > objects.Count ? objects.Count : nIndex, meta);
            return objectGuid;
        }

        public Guid[] GetAllObjects(int nProjectHandle) => Project(nProjectHandle).Select(m => m.ObjectGuid).ToArray();

        public IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid) => Find(nProjectHandle, objectGuid);

        public string GetFullName(int nProjectHandle, Guid objectGuid)
        {
            var names = new List<string>();
            for (Guid g = objectGuid; g != Guid.Empty; g = Find(nProjectHandle, g).ParentObjectGuid)
                names.Insert(0, Find(nProjectHandle, g).Name);
            return string.Join(".", names);
        }

        public IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid) => Find(nProjectHandle, objectGuid);

        public IMetaObject GetObjectToModify(int nProjectHandle, Guid objectGuid)
        {
            MetaObject meta = Find(nProjectHandle, objectGuid);
            meta.IsToModify = true;
            return meta;
        }

        public bool IsObjectToModify(IMetaObject metaObject) => metaObject != null && metaObject.IsToModify;

        public void SetObject(IMetaObject metaObject, bool bCommit, object editor)
        {
            MetaObject meta = Find(metaObject.ProjectHandle, metaObject.ObjectGuid);
            if (bCommit)
                meta.IsToModify = false;
            (SystemInstances.EngineOrNull?.Frame as Frame)?.ObjectChanged(meta, editor);
        }

        private List<MetaObject> Project(int nProjectHandle)
        {
            return _projects.TryGetValue(nProjectHandle, out List<MetaObject> objects) ? objects : throw new InvalidProjectHandleException(nProjectHandle);
        }

        private MetaObject Find(int nProjectHandle, Guid objectGuid)
        {
            return Project(nProjectHandle).FirstOrDefault(m => m.ObjectGuid == objectGuid) ?? throw new InvalidObjectGuidException(objectGuid);
        }
    }
}
