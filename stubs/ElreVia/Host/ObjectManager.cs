// Stand-in for the host platform: the object manager: holds the objects of each open project in
// memory, as a tree. Objects are handed out as they are stored; GetObjectToModify opens an object
// for modification (once at a time) and SetObject ends it.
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
        private readonly Dictionary<int, Dictionary<Guid, StoredObject>> _projects = new Dictionary<int, Dictionary<Guid, StoredObject>>();

        public Guid AddObject(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex)
        {
            var objects = Objects(nProjectHandle) ?? throw new ArgumentException("No open project has the handle " + nProjectHandle, nameof(nProjectHandle));
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            if (objectGuid == Guid.Empty || objects.ContainsKey(objectGuid))
                throw new ArgumentException("The project already holds an object " + objectGuid.ToString("B"), nameof(objectGuid));
            StoredObject parent = parentObjectGuid == Guid.Empty ? null : Find(nProjectHandle, parentObjectGuid);
            var stored = new StoredObject(nProjectHandle, objectGuid, parentObjectGuid, stName, obj);
            objects.Add(objectGuid, stored);
            if (parent != null)
                parent.Children.Insert(nIndex < 0 || nIndex > parent.Children.Count ? parent.Children.Count : nIndex, objectGuid);
            obj.MetaObject = new MetaObject(stored, false);
            return objectGuid;
        }

        public bool ExistsObject(int nProjectHandle, Guid objectGuid) => Objects(nProjectHandle)?.ContainsKey(objectGuid) == true;

        public Guid[] GetAllObjects(int nProjectHandle)
        {
            return (Objects(nProjectHandle) ?? throw new ArgumentException("No open project has the handle " + nProjectHandle, nameof(nProjectHandle))).Keys.ToArray();
        }

        public IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid) => new MetaObject(Find(nProjectHandle, objectGuid), false);

        public IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid) => new MetaObject(Find(nProjectHandle, objectGuid), false);

        public IMetaObject GetObjectToModify(int nProjectHandle, Guid objectGuid)
        {
            StoredObject stored = Find(nProjectHandle, objectGuid);
            if (stored.InModification)
                throw new InvalidOperationException($"The object {objectGuid:B} is already open for modification.");
            stored.InModification = true;
            return new MetaObject(stored, true);
        }

        public void SetObject(IMetaObject metaObject, bool bToSerialize, object oTag)
        {
            if (!(metaObject is MetaObject handedOut) || !handedOut.IsToModify)
                throw new InvalidOperationException("The object is not open for modification.");
            handedOut.EndModification();
        }

        /// <summary>The objects of an open project; null when no open project has the handle.</summary>
        private Dictionary<Guid, StoredObject> Objects(int handle)
        {
            if (!_projects.TryGetValue(handle, out var objects) && SystemInstances.Engine.Projects.GetProjectByHandle(handle) != null)
                _projects[handle] = objects = new Dictionary<Guid, StoredObject>();
            return objects;
        }

        private StoredObject Find(int handle, Guid objectGuid)
        {
            StoredObject stored = null;
            if (Objects(handle)?.TryGetValue(objectGuid, out stored) != true)
                throw new InvalidObjectGuidException(objectGuid);
            return stored;
        }

        internal sealed class StoredObject
        {
            public StoredObject(int handle, Guid guid, Guid parent, string name, IObject obj)
            {
                Handle = handle;
                Guid = guid;
                Parent = parent;
                Name = name;
                Object = obj;
            }

            public int Handle { get; }

            public Guid Guid { get; }

            public Guid Parent { get; }

            public string Name { get; }

            public IObject Object { get; }

            public List<Guid> Children { get; } = new List<Guid>();

            public bool InModification { get; set; }
        }

        /// <summary>An object as handed out: to read (and as its stub), or to modify.</summary>
        private sealed class MetaObject : IMetaObject, IMetaObjectStub
        {
            private readonly StoredObject _stored;

            public MetaObject(StoredObject stored, bool toModify)
            {
                _stored = stored;
                IsToModify = toModify;
            }

            public int ProjectHandle => _stored.Handle;

            public Guid ObjectGuid => _stored.Guid;

            public Guid ParentObjectGuid => _stored.Parent;

            public Guid[] SubObjectGuids => _stored.Children.ToArray();

            public string Name => _stored.Name;

            public IObject Object => _stored.Object;

            public Type ObjectType => _stored.Object.GetType();

            /// <summary>The stand-in's objects embed no further objects.</summary>
            public Type[] EmbeddedObjectTypes => Type.EmptyTypes;

            public bool IsToModify { get; private set; }

            /// <summary>No properties are attached to objects under the stand-in.</summary>
            public IObjectProperty GetProperty(Guid propertyGuid) => null;

            public void EndModification()
            {
                IsToModify = false;
                _stored.InModification = false;
            }
        }
    }
}
