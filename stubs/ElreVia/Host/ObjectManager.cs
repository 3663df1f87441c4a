// Stand-in for the host platform: the object manager: holds projects and their objects in memory.
// Objects are handed out as they are held: GetObjectToModify gives the held object itself, so a
// change shows at once and SetObject has nothing left to copy (nor can it undo a failed change).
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
        private int _nextHandle = 1;

        /// <summary>Opens a new, empty project.</summary>
        public IProject CreateProject(string stPath)
        {
            lock (_projects)
            {
                int handle = _nextHandle++;
                _projects[handle] = new List<MetaObject>();
                return new Project(handle, stPath);
            }
        }

        public Guid AddObject(int nProjectHandle, Guid guidParent, Guid guidObject, IObject obj, string stName, int nIndex)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            lock (_projects)
            {
                List<MetaObject> objects = Objects(nProjectHandle);
                if (objects.Any(m => m.ObjectGuid == guidObject))
                    throw new ArgumentException("The project already holds an object " + guidObject.ToString("B"));
                MetaObject parent = guidParent == Guid.Empty ? null : Find(nProjectHandle, guidParent);
                var mo = new MetaObject(nProjectHandle, guidObject, guidParent, stName, obj);
                objects.Add(mo);
                parent?.AddChild(guidObject, nIndex);
                obj.MetaObject = mo;
                return guidObject;
            }
        }

        public bool ExistsObject(int nProjectHandle, Guid guidObject)
        {
            lock (_projects)
                return _projects.TryGetValue(nProjectHandle, out var objects) && objects.Any(m => m.ObjectGuid == guidObject);
        }

        public IMetaObject GetObjectToRead(int nProjectHandle, Guid guidObject) => Find(nProjectHandle, guidObject);

        public IMetaObject GetObjectToModify(int nProjectHandle, Guid guidObject) => Find(nProjectHandle, guidObject);

        public void SetObject(IMetaObject metaObject, bool bSuccess, object hint)
        {
            Find(metaObject.ProjectHandle, metaObject.ObjectGuid);
        }

        public IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid guidObject) => Find(nProjectHandle, guidObject);

        public Guid[] GetAllObjects(int nProjectHandle)
        {
            lock (_projects)
                return Objects(nProjectHandle).Select(m => m.ObjectGuid).ToArray();
        }

        private List<MetaObject> Objects(int nProjectHandle)
        {
            return _projects.TryGetValue(nProjectHandle, out var objects) ? objects : throw new ArgumentException("No open project has the handle " + nProjectHandle);
        }

        private MetaObject Find(int nProjectHandle, Guid guidObject)
        {
            lock (_projects)
                return Objects(nProjectHandle).FirstOrDefault(m => m.ObjectGuid == guidObject)
                    ?? throw new ArgumentException("The project holds no object " + guidObject.ToString("B"));
        }
    }
}
