// Stand-in for the host platform: the object manager: holds projects and their objects in memory.
// Adding, modifying and removing objects raise the object manager's events and the changes of the
// project's structure, as the host does. An object is open for modification once at a time
// (GetObjectToModify until SetObject); handing it back makes the frame reload the object's other
// editors.
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{E5C83FB2-0210-48FF-B17C-C38548E9AD3D}")]
    [SystemInterface("_3S.ElreVia.Core.Objects.IObjectManager")]
    public class ObjectManager : IObjectManager22
    {
        private readonly Dictionary<int, ProjectData> _projects = new Dictionary<int, ProjectData>();

        public event ObjectAddingEventHandler ObjectAdding;

        public event ObjectEventHandler ObjectAdded;

        public event ObjectRemovedEventHandler ObjectRemoved;

        public event ObjectModifiedEventHandler ObjectModified;

        public Guid AddObject(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            ProjectData project = Project(nProjectHandle);
            MetaObject parent = parentObjectGuid == Guid.Empty ? null : Get(nProjectHandle, parentObjectGuid);
            IEnumerable<MetaObject> siblings = parent == null ? project.Objects.Values.Where(m => m.Parent == null) : parent.Children;
            if (siblings.Any(m => m.Object.Namespace == obj.Namespace && string.Equals(m.Name, stName, StringComparison.OrdinalIgnoreCase)))
                throw new ObjectNameNotUniqueException(stName);
            if (project.Objects.ContainsKey(objectGuid))
                throw new ArgumentException("An object with guid " + objectGuid.ToString("B") + " exists already.");
            ObjectAdding?.Invoke(this, new ObjectAddingEventArgs(nProjectHandle, parentObjectGuid, objectGuid, obj, stName));
            var meta = new MetaObject(this, nProjectHandle, objectGuid, parent, stName, obj);
            if (obj is IDeviceObject device)
                meta.Properties.Add(new DeviceProperty(device.DeviceIdentification));
            project.Objects.Add(objectGuid, meta);
            if (parent != null)
            {
                if (nIndex < 0 || nIndex > parent.Children.Count)
                    parent.Children.Add(meta);
                else
                    parent.Children.Insert(nIndex, meta);
            }
            obj.MetaObject = meta;
            ObjectAdded?.Invoke(this, new ObjectEventArgs(nProjectHandle, objectGuid));
            project.Structure.Raise(new PSChange(PSChangeAction.Add, meta));
            Changed(nProjectHandle);
            return objectGuid;
        }

        public bool ExistsObject(int nProjectHandle, Guid objectGuid) => _projects.TryGetValue(nProjectHandle, out ProjectData project) && project.Objects.ContainsKey(objectGuid);

        public void RemoveObject(int nProjectHandle, Guid objectGuid)
        {
            MetaObject root = Get(nProjectHandle, objectGuid);
            var removed = new List<MetaObject>();
            Collect(root, removed);
            ProjectData project = Project(nProjectHandle);
            foreach (MetaObject meta in removed)
                project.Objects.Remove(meta.ObjectGuid);
            root.Parent?.Children.Remove(root);
            foreach (MetaObject meta in removed)
                ObjectRemoved?.Invoke(this, new ObjectRemovedEventArgs2(meta, nProjectHandle, objectGuid));
            project.Structure.Raise(new PSChange(PSChangeAction.Remove, root));
            Changed(nProjectHandle);
        }

        /// <summary>A change of the project's objects makes it differ from its file.</summary>
        private static void Changed(int nProjectHandle) => SystemInstances.EngineOrNull?.Projects.GetProjectByHandle(nProjectHandle)?.SetDirty();

        private static void Collect(MetaObject meta, List<MetaObject> into)
        {
            foreach (MetaObject child in meta.Children)
                Collect(child, into);
            into.Add(meta);
        }

        public IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid) => Get(nProjectHandle, objectGuid);

        public IMetaObject GetObjectToModify(int nProjectHandle, Guid objectGuid)
        {
            MetaObject meta = Get(nProjectHandle, objectGuid);
            if (meta.IsToModify)
                throw new InvalidOperationException($"The object {objectGuid:B} is already open for modification.");
            meta.IsToModify = true;
            return meta;
        }

        public bool IsObjectToModify(IMetaObject metaObject) => metaObject != null && metaObject.IsToModify;

        public string GetFullName(int nProjectHandle, Guid objectGuid) => Get(nProjectHandle, objectGuid).GetName(true);

        public void SetObject(IMetaObject metaObject, bool bModified, object data)
        {
            if (!(metaObject is MetaObject meta) || !meta.IsToModify)
                throw new InvalidOperationException("The object is not open for modification.");
            meta.IsToModify = false;
            (SystemInstances.EngineOrNull?.Frame as Frame)?.ObjectChanged(meta, data);
            if (bModified)
            {
                ObjectModified?.Invoke(this, new ObjectModifiedEventArgs(meta.ProjectHandle, meta.ObjectGuid));
                Project(meta.ProjectHandle).Structure.Raise(new PSChange(PSChangeAction.Modify, meta));
                Changed(meta.ProjectHandle);
            }
        }

        public void SetObject(IMetaObject metaObject, bool updateBackReferences) => SetObject(metaObject, updateBackReferences, null);

        public IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid) => Get(nProjectHandle, objectGuid);

        public Guid[] GetAllObjects(int nProjectHandle) => Project(nProjectHandle).Objects.Keys.ToArray();

        public IProjectStructure GetProjectStructure(int nProjectHandle) => Project(nProjectHandle).Structure;

        /// <summary>A project keeps the profile that was active when the object manager first saw it.</summary>
        public bool GetProfile(int nProjectHandle, out Profile profile, out string stError)
        {
            profile = Project(nProjectHandle).Profile;
            stError = profile == null ? "The project has no profile." : null;
            return profile != null;
        }

        /// <summary>Asks the user through the message service; on "yes" the project's profile asks for the newest version of every plug-in.</summary>
        public bool UpgradeStorageProfileWithUserInteraction(int nProjectHandle, Guid objectGuid)
        {
            ProjectData project = Project(nProjectHandle);
            string question = $"The object {objectGuid:B} needs a newer storage profile. Upgrade the project's profile?";
            if (SystemInstances.MessageService.Prompt(question, PromptChoice.YesNo, PromptResult.Yes) != PromptResult.Yes)
                return false;
            project.Profile = new Profile(project.Profile?.Name);
            return true;
        }

        /// <summary>The factories are the components of their type guid.</summary>
        public IObjectFactoryManager ObjectFactoryManager { get; } = new FactoryManager();

        private sealed class FactoryManager : IObjectFactoryManager
        {
            public IObjectFactory GetFactory(Guid factoryGuid) => ComponentManager.Singleton.TryCreateInstance<IObjectFactory>(factoryGuid);
        }

        private ProjectData Project(int nProjectHandle)
        {
            if (!_projects.TryGetValue(nProjectHandle, out ProjectData project))
            {
                if (SystemInstances.Engine.Projects.GetProjectByHandle(nProjectHandle) == null)
                    throw new ArgumentException("No open project has the handle " + nProjectHandle, nameof(nProjectHandle));
                Profile active = ComponentManager.Singleton?.ActiveProfile;
                project = new ProjectData { Profile = active == null ? null : new Profile(active.Name) };
                project.Structure.Objects = project.Objects;
                _projects.Add(nProjectHandle, project);
            }
            return project;
        }

        private MetaObject Get(int nProjectHandle, Guid objectGuid)
        {
            if (Project(nProjectHandle).Objects.TryGetValue(objectGuid, out MetaObject meta))
                return meta;
            throw new InvalidObjectGuidException(objectGuid);
        }

        private sealed class ProjectData
        {
            public readonly Dictionary<Guid, MetaObject> Objects = new Dictionary<Guid, MetaObject>();
            public readonly ProjectStructure Structure = new ProjectStructure();

            public readonly UndoManager Undo = new UndoManager();
            public Profile Profile;
        }

        private sealed class ProjectStructure : IProjectStructure
        {
            public event EventHandler<PSChangedEventArgs> Changed;

            public void Raise(params IPSChange[] changes) => Changed?.Invoke(this, new PSChangedEventArgs(changes));

            internal Dictionary<Guid, MetaObject> Objects;

            public IPSNode[] GetNodes() => Objects == null ? new IPSNode[0] : Objects.Values.Where(o => o.Parent == null).ToArray<IPSNode>();

            public IPSNode FindNode(Guid objectGuid, bool bRecursive) => Objects != null && Objects.TryGetValue(objectGuid, out MetaObject node) ? node : null;
        }

        private sealed class PSChange : IPSAdd
        {
            public PSChange(PSChangeAction action, IPSNode node)
            {
                Action = action;
                AffectedNode = node;
            }

            public PSChangeAction Action { get; }

            public IPSNode AffectedNode { get; }

            public object PastedObject => null;
        }

        private sealed class MetaObject : IMetaObject, IPSNode
        {
            private readonly ObjectManager _manager;

            public MetaObject(ObjectManager manager, int nProjectHandle, Guid objectGuid, MetaObject parent, string stName, IObject obj)
            {
                _manager = manager;
                ProjectHandle = nProjectHandle;
                ObjectGuid = objectGuid;
                Parent = parent;
                Name = stName;
                Object = obj;
            }

            public MetaObject Parent { get; }

            public List<MetaObject> Children { get; } = new List<MetaObject>();

            public int ProjectHandle { get; }

            public Guid ObjectGuid { get; }

            public Guid ParentObjectGuid => Parent?.ObjectGuid ?? Guid.Empty;

            public Guid[] SubObjectGuids => Children.Select(c => c.ObjectGuid).ToArray();

            public string Name { get; }

            public Type ObjectType => Object.GetType();

            /// <summary>The stand-in's objects embed no further objects.</summary>
            public Type[] EmbeddedObjectTypes => Type.EmptyTypes;

            /// <summary>The attached property of that type guid, or null.</summary>
            public IObjectProperty GetProperty(Guid propertyGuid) => Properties.FirstOrDefault(p => TypeGuidAttribute.FromObject(p)?.Guid == propertyGuid);

            public IObject Object { get; }

            public bool IsToModify { get; set; }

            public IPSNode ParentNode => Parent;

            public IPSNode[] GetNodes() => Children.ToArray<IPSNode>();

            public string GetName(bool bWithPath) => bWithPath && Parent != null ? Parent.GetName(true) + "." + Name : Name;

            public IObject GetObject(bool bToModify) => bToModify ? _manager.GetObjectToModify(ProjectHandle, ObjectGuid).Object : Object;

            public List<IObjectProperty> Properties { get; } = new List<IObjectProperty>();

            public void AddProperty(IObjectProperty property)
            {
                if (!IsToModify)
                    throw new InvalidOperationException("The object is not open for modification.");
                Properties.Add(property);
            }
        }

        public sealed class UndoManager : IUndoManager
        {
            public bool InCompoundAction => false;
        }

        public event EventHandler<ProjectSavedEventArgs> ProjectSaved;

        public event EventHandler<ProjectClosedEventArgs> ProjectClosed;

        public bool ExistsProject(int nProjectHandle) => SystemInstances.Engine.Projects.GetProjectByHandle(nProjectHandle) != null;

        public int LoadProject(System.IO.Stream stream, string stPath, string stTempFolder)
        {
            return ((OpenProjects)SystemInstances.Engine.Projects).Load(stream, stPath, new Guid[0]).Handle;
        }

        /// <summary>Drops the project's objects; the engine's project list closes the project itself.</summary>
        public void CloseProject(int nProjectHandle)
        {
            var project = SystemInstances.Engine.Projects.GetProjectByHandle(nProjectHandle) as Project;
            if (project != null && project.Owner != null && System.Array.IndexOf(project.Owner.Projects, project) >= 0)
            {
                project.Close();
                return;
            }
            if (_projects.Remove(nProjectHandle))
                ProjectClosed?.Invoke(this, new ProjectClosedEventArgs(nProjectHandle));
        }

        public Guid[] GetAllObjects(int nProjectHandle, string[] path) =>
            Project(nProjectHandle).Objects.Values.Where(o => o.GetName(true) == string.Join(".", path)).Select(o => o.ObjectGuid).ToArray();

        public event PromptEncryptionPasswordEventHandler ProvideEncryptionPassword;

        /// <summary>The stand-in keeps no undo history: no action is ever being gathered.</summary>
        public IUndoManager GetUndoManager(int nProjectHandle) => Project(nProjectHandle).Undo;

        /// <summary>Saving is critical while an object is open for modification.</summary>
        public bool IsSaveCritical(int nProjectHandle) => Project(nProjectHandle).Objects.Values.Any(o => o.IsToModify);

        /// <summary>Tells the listeners that the project was saved.</summary>
        public void RaiseProjectSaved(int nProjectHandle) => ProjectSaved?.Invoke(this, new ProjectSavedEventArgs(nProjectHandle));
    }
}
