// Stand-in for the host platform: the object manager: holds projects and their objects in memory.
// Adding, modifying and removing objects raise the object manager's events and the changes of the
// project's structure, as the host does. An object is open for modification once at a time
// (GetObjectToModify until SetObject); handing it back makes the frame reload the object's other
// editors. Every change marks the project dirty and goes into the project's undo history
// (UndoManager); renaming and moving objects raise their events too. A handler of ObjectAdding or
// ObjectRemoving may cancel the change (the reason is thrown).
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

        /// <summary>Set while a project is read from its file: its objects are loaded, not added, so
        /// nothing is announced and nothing is recorded for undo.</summary>
        internal bool Loading { get; set; }

        public Guid AddObject(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex) => AddObject(nProjectHandle, parentObjectGuid, objectGuid, obj, stName, nIndex, null);

        /// <summary>Adds the object; pastedObject is the object it is a pasted copy of (null: it is new).
        /// A handler of ObjectAdding may cancel the adding: its reason is thrown.</summary>
        public Guid AddObject(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex, IMetaObject pastedObject)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            ProjectData project = Project(nProjectHandle);
            MetaObject parent = parentObjectGuid == Guid.Empty ? null : Get(nProjectHandle, parentObjectGuid);
            IEnumerable<MetaObject> siblings = parent == null ? project.Objects.Values.Where(m => m.Parent == null) : parent.Children;
            if (siblings.Any(m => m.Object.Namespace == obj.Namespace && string.Equals(m.Name, stName, StringComparison.OrdinalIgnoreCase)))
                throw new ObjectNameNotUniqueException2(stName);
            if (project.Objects.ContainsKey(objectGuid))
                throw new ArgumentException("An object with guid " + objectGuid.ToString("B") + " exists already.");
            if (!Loading)
            {
                var adding = new ObjectAddingEventArgs3(nProjectHandle, parentObjectGuid, objectGuid, obj, stName, pastedObject);
                ObjectAdding?.Invoke(this, adding);
                if (adding.CancelReason != null)
                    throw adding.CancelReason;
            }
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
            if (Loading)
                return objectGuid;
            ObjectAdded?.Invoke(this, new ObjectAddedEventArgs(nProjectHandle, objectGuid, pastedObject) { Index = parent?.Children.IndexOf(meta) ?? -1 });
            project.Structure.Raise(new PSChange(PSChangeAction.Add, meta));
            Changed(nProjectHandle, "Add " + stName, () => RemoveObject(nProjectHandle, objectGuid));
            return objectGuid;
        }

        /// <summary>Pastes a copy of the object (and of the objects below it) below the parent, as the host's
        /// "Paste" does: the copy is the object as the clipboard stores it, read back; the adding names the
        /// pasted object, which stands below the parent.</summary>
        public Guid PasteObject(int nProjectHandle, Guid sourceGuid, Guid parentObjectGuid, string stName)
        {
            MetaObject source = Get(nProjectHandle, sourceGuid);
            var copy = (IObject)ObjectArchive.Read(ObjectArchive.Write("Object", source.Object));
            var pasted = new MetaObject(this, nProjectHandle, Guid.NewGuid(), parentObjectGuid == Guid.Empty ? null : Get(nProjectHandle, parentObjectGuid), stName ?? source.Name, copy);
            AddObject(nProjectHandle, parentObjectGuid, pasted.ObjectGuid, copy, pasted.Name, -1, pasted);
            foreach (MetaObject child in source.Children.ToList())
                PasteObject(nProjectHandle, child.ObjectGuid, pasted.ObjectGuid, child.Name);
            return pasted.ObjectGuid;
        }

        public bool ExistsObject(int nProjectHandle, Guid objectGuid) => _projects.TryGetValue(nProjectHandle, out ProjectData project) && project.Objects.ContainsKey(objectGuid);

        /// <summary>Removes the object and all below it; a handler of ObjectRemoving may cancel it: its reason is thrown.</summary>
        public void RemoveObject(int nProjectHandle, Guid objectGuid)
        {
            MetaObject root = Get(nProjectHandle, objectGuid);
            var removing = new ObjectCancelEventArgs(nProjectHandle, objectGuid);
            ObjectRemoving?.Invoke(this, removing);
            if (removing.CancelReason != null)
                throw removing.CancelReason;
            var removing2 = new ObjectRemovingEventArgs(nProjectHandle, objectGuid);
            ObjectRemoving2?.Invoke(this, removing2);
            if (removing2.CancelReason != null)
                throw removing2.CancelReason;
            Guid parentGuid = root.ParentObjectGuid;
            int nIndex = root.Parent?.Children.IndexOf(root) ?? -1;
            var removed = new List<MetaObject>();
            Collect(root, removed);
            ProjectData project = Project(nProjectHandle);
            foreach (MetaObject meta in removed)
                project.Objects.Remove(meta.ObjectGuid);
            root.Parent?.Children.Remove(root);
            foreach (MetaObject meta in removed)
                ObjectRemoved?.Invoke(this, new ObjectRemovedEventArgs2(meta, nProjectHandle, objectGuid));
            project.Structure.Raise(new PSChange(PSChangeAction.Remove, root));
            Changed(nProjectHandle, "Remove " + root.Name, () => Restore(root, parentGuid, nIndex));
        }

        /// <summary>The stand-in's objects set no rules on their removal, so this is RemoveObject.</summary>
        public void RemoveObjectWithoutParentCheck(int nProjectHandle, Guid objectGuid) => RemoveObject(nProjectHandle, objectGuid);

        /// <summary>Adds a removed object and what was below it back, with their guids and properties.</summary>
        private void Restore(MetaObject old, Guid parentGuid, int nIndex)
        {
            AddObject(old.ProjectHandle, parentGuid, old.ObjectGuid, old.Object, old.Name, nIndex);
            Get(old.ProjectHandle, old.ObjectGuid).Properties.AddRange(old.Properties);
            foreach (MetaObject child in old.Children)
                Restore(child, old.ObjectGuid, -1);
        }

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
            ObjectModificationRequested?.Invoke(this, new ObjectCancelEventArgs(nProjectHandle, objectGuid));
            if (meta.IsToModify)
                throw new InvalidOperationException($"The object {objectGuid:B} is already open for modification.");
            meta.IsToModify = true;
            meta.Before = Snapshot(meta.Object);
            meta.PropertiesBefore = meta.Properties.ToList();
            return meta;
        }

        /// <summary>A copy of the object as it is (its clone: fields duplicated as their [DefaultDuplication] asks).</summary>
        private static IObject Snapshot(IObject obj) => (IObject)obj.Clone();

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
                ObjectModified?.Invoke(this, new ObjectModifiedEventArgs(meta.ProjectHandle, meta.ObjectGuid, data));
                Project(meta.ProjectHandle).Structure.Raise(new PSChange(PSChangeAction.Modify, meta));
                IObject before = meta.Before;
                List<IObjectProperty> propertiesBefore = meta.PropertiesBefore;
                Changed(meta.ProjectHandle, "Modify " + meta.Name, () => Replace(meta.ProjectHandle, meta.ObjectGuid, before, propertiesBefore));
            }
            meta.Before = null;
            meta.PropertiesBefore = null;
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

            public IObjectFactory[] Factories => ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IObjectFactory).FullName)
                .Select(g => ComponentManager.Singleton.TryCreateInstance<IObjectFactory>(g)).Where(f => f != null).ToArray();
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
            public Profile Profile;
            public readonly UndoManager Undo = new UndoManager();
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

            public MetaObject Parent { get; set; }

            public List<MetaObject> Children { get; } = new List<MetaObject>();

            public int ProjectHandle { get; }

            public Guid ObjectGuid { get; }

            public Guid ParentObjectGuid => Parent?.ObjectGuid ?? Guid.Empty;

            public Guid ParentSVNodeGuid => ParentObjectGuid;

            public Guid[] SubObjectGuids => Children.Select(c => c.ObjectGuid).ToArray();

            public string Name { get; set; }

            public Type ObjectType => Object.GetType();

            /// <summary>The stand-in's objects embed no further objects.</summary>
            public Type[] EmbeddedObjectTypes => Type.EmptyTypes;

            /// <summary>The attached property of that type guid, or null.</summary>
            public IObjectProperty GetProperty(Guid propertyGuid) => Properties.FirstOrDefault(p => TypeGuidAttribute.FromObject(p)?.Guid == propertyGuid);

            public IObject Object { get; set; }

            public bool IsToModify { get; set; }

            /// <summary>The object and its properties as they were when it was opened for modification.</summary>
            public IObject Before { get; set; }

            public List<IObjectProperty> PropertiesBefore { get; set; }

            IObjectProperty[] IMetaObject.Properties => Properties.ToArray();

            IObjectProperty[] IMetaObjectStub.Properties => Properties.ToArray();

            public int Index => Parent?.Children.IndexOf(this) ?? -1;

            public IPSNode ParentNode => Parent;

            public IPSNode[] GetNodes() => Children.ToArray<IPSNode>();

            public string GetName(bool bWithPath) => bWithPath && Parent != null ? Parent.GetName(true) + "." + Name : Name;

            public IObject GetObject(bool bToModify) => bToModify ? _manager.GetObjectToModify(ProjectHandle, ObjectGuid).Object : Object;

            /// <summary>A copy at the same place, with the same object and a list of the same properties of its own.</summary>
            public object Clone()
            {
                var clone = new MetaObject(_manager, ProjectHandle, ObjectGuid, Parent, Name, Object);
                clone.Properties.AddRange(Properties);
                return clone;
            }

            public List<IObjectProperty> Properties { get; } = new List<IObjectProperty>();

            public void AddProperty(IObjectProperty property)
            {
                if (!IsToModify)
                    throw new InvalidOperationException("The object is not open for modification.");
                Properties.Add(property);
            }

            public void RemoveProperty(Guid propertyGuid)
            {
                if (!IsToModify)
                    throw new InvalidOperationException("The object is not open for modification.");
                Properties.RemoveAll(p => TypeGuidAttribute.FromObject(p)?.Guid == propertyGuid);
            }
        }

        public event ObjectCancelEventHandler ObjectModificationRequested;

        public event EventHandler<ProjectSavedEventArgs> ProjectSaved;

        public event EventHandler<ProjectClosedEventArgs> ProjectClosed;

        public bool ExistsProject(int nProjectHandle) => SystemInstances.Engine.Projects.GetProjectByHandle(nProjectHandle) != null;

        public bool IsLoadProjectFinished(int nProjectHandle, out bool bLoadSuccessful)
        {
            bLoadSuccessful = ExistsProject(nProjectHandle);
            return true;
        }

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

        /// <summary>Saving is critical while an object is open for modification.</summary>
        public bool IsSaveCritical(int nProjectHandle) => Project(nProjectHandle).Objects.Values.Any(o => o.IsToModify);

        /// <summary>Tells the listeners that the project was saved.</summary>
        public void RaiseProjectSaved(int nProjectHandle) => ProjectSaved?.Invoke(this, new ProjectSavedEventArgs(nProjectHandle));
        /// <summary>Raised after an object was renamed.</summary>
        public event ObjectRenamedEventHandler ObjectRenamed;

        /// <summary>Raised before an object is renamed; a handler that throws stops the rename.</summary>
        public event ObjectRenamingEventHandler ObjectRenaming;

        public event ObjectRemovingEventHandler ObjectRemoving2;

        public event ObjectCancelEventHandler ObjectRemoving;

        public string GetDottedFullName(int nProjectHandle, Guid objectGuid) => Get(nProjectHandle, objectGuid).GetName(true);

        public string GetUniqueName(int nProjectHandle, Guid parentObjectGuid, Guid namespaceGuid, string stName, out Guid conflictingObjectGuid)
        {
            IEnumerable<MetaObject> siblings = parentObjectGuid == Guid.Empty ? Project(nProjectHandle).Objects.Values.Where(m => m.Parent == null) : Get(nProjectHandle, parentObjectGuid).Children;
            siblings = siblings.Where(m => m.Object.Namespace == namespaceGuid).ToList();
            MetaObject conflict = siblings.FirstOrDefault(m => string.Equals(m.Name, stName, StringComparison.OrdinalIgnoreCase));
            conflictingObjectGuid = conflict?.ObjectGuid ?? Guid.Empty;
            if (conflict == null)
                return stName;
            for (int i = 1; ; i++)
            {
                string stCandidate = stName + "_" + i;
                if (!siblings.Any(m => string.Equals(m.Name, stCandidate, StringComparison.OrdinalIgnoreCase)))
                    return stCandidate;
            }
        }

        /// <summary>The project's profile asks for no particular plug-in version any more: the running ones are used.</summary>
        public void ForceUpgradeStorageProfile(int nProjectHandle)
        {
            ProjectData project = Project(nProjectHandle);
            project.Profile = new Profile(project.Profile?.Name ?? ComponentManager.Singleton?.ActiveProfileName);
        }

        public event ObjectMovedEventHandler ObjectMoved;

        public void SetObject(IMetaObject metaObject) => SetObject(metaObject, true, null);

        public IMetaObject GetObjectToModify(IMetaObject metaObject) => GetObjectToModify(metaObject.ProjectHandle, metaObject.ObjectGuid);

        /// <summary>Renames the object; the name must be unique among its siblings, as when it is added.</summary>
        public void RenameObject(int nProjectHandle, Guid objectGuid, string stNewName)
        {
            MetaObject meta = Get(nProjectHandle, objectGuid);
            IEnumerable<MetaObject> siblings = meta.Parent == null ? Project(nProjectHandle).Objects.Values.Where(m => m.Parent == null) : meta.Parent.Children;
            if (siblings.Any(m => m != meta && m.Object.Namespace == meta.Object.Namespace && string.Equals(m.Name, stNewName, StringComparison.OrdinalIgnoreCase)))
                throw new ObjectNameNotUniqueException2(stNewName);
            ObjectRenaming?.Invoke(this, new ObjectRenamingEventArgs(nProjectHandle, objectGuid, stNewName));
            string stOldName = meta.Name;
            meta.Name = stNewName;
            meta.Object.HandleRenamed();
            ObjectRenamed?.Invoke(this, new ObjectRenamedEventArgs(nProjectHandle, objectGuid, stOldName, stNewName));
            Project(nProjectHandle).Structure.Raise(new PSChange(PSChangeAction.Modify, meta));
            Changed(nProjectHandle, "Rename " + stOldName, () => RenameObject(nProjectHandle, objectGuid, stOldName));
        }

        public void MoveObject(int nProjectHandle, Guid objectGuid, Guid newParentObjectGuid, int nIndex)
        {
            MetaObject meta = Get(nProjectHandle, objectGuid);
            MetaObject newParent = newParentObjectGuid == Guid.Empty ? null : Get(nProjectHandle, newParentObjectGuid);
            for (MetaObject p = newParent; p != null; p = p.Parent)
                if (p == meta)
                    throw new InvalidOperationException("An object cannot be moved below itself.");
            Guid oldParentGuid = meta.ParentObjectGuid;
            int nOldIndex = meta.Parent?.Children.IndexOf(meta) ?? -1;
            meta.Parent?.Children.Remove(meta);
            meta.Parent = newParent;
            if (newParent != null)
            {
                if (nIndex < 0 || nIndex > newParent.Children.Count)
                    newParent.Children.Add(meta);
                else
                    newParent.Children.Insert(nIndex, meta);
            }
            ObjectMoved?.Invoke(this, new ObjectMovedEventArgs(nProjectHandle, objectGuid, oldParentGuid, newParentObjectGuid));
            Project(nProjectHandle).Structure.Raise(new PSChange(PSChangeAction.Modify, meta));
            Changed(nProjectHandle, "Move " + meta.Name, () => MoveObject(nProjectHandle, objectGuid, oldParentGuid, nOldIndex));
        }

        public IUndoManager GetUndoManager(int nProjectHandle) => Project(nProjectHandle).Undo;

        /// <summary>The object goes back to the state before a modification.</summary>
        private void Replace(int nProjectHandle, Guid objectGuid, IObject before, List<IObjectProperty> propertiesBefore)
        {
            MetaObject meta = Get(nProjectHandle, objectGuid);
            meta.Object = before;
            before.MetaObject = meta;
            meta.Properties.Clear();
            meta.Properties.AddRange(propertiesBefore);
            ObjectModified?.Invoke(this, new ObjectModifiedEventArgs(nProjectHandle, objectGuid));
            Project(nProjectHandle).Structure.Raise(new PSChange(PSChangeAction.Modify, meta));
        }

        /// <summary>A change of the project: it is dirty (differs from its file), and the change can be undone.</summary>
        private void Changed(int nProjectHandle, string stDescription, Action undo)
        {
            SystemInstances.EngineOrNull?.Projects.GetProjectByHandle(nProjectHandle)?.SetDirty();
            Project(nProjectHandle).Undo.Record(stDescription, undo);
        }
    }
}
