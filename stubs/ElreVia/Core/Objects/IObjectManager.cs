// Stand-in for the host platform: one version of the ObjectManager interface.
using System;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Core.Objects
{
    public interface IObjectManager
    {
        event ObjectAddingEventHandler ObjectAdding;

        event ObjectEventHandler ObjectAdded;

        event ObjectRemovedEventHandler ObjectRemoved;

        event ObjectModifiedEventHandler ObjectModified;

        /// <summary>Raised when an object is asked for modification, before it is opened for it.</summary>
        event ObjectCancelEventHandler ObjectModificationRequested;

        event EventHandler<ProjectSavedEventArgs> ProjectSaved;

        event EventHandler<ProjectClosedEventArgs> ProjectClosed;

        /// <summary>Adds obj below the parent (Guid.Empty: at the top of the project); the name must be free among the siblings of the same namespace.</summary>
        Guid AddObject(int proHandle, Guid parentId, Guid objectId, IObject obj, string objectName, int nPosition);

        void RemoveObject(int nProjectHandle, Guid objectGuid);

        bool ExistsObject(int nProjectHandle, Guid objectGuid);

        /// <summary>The names from the project's top object down to this one, joined by '.'.</summary>
        string GetFullName(int nProjectHandle, Guid objectGuid);

        IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid);

        IMetaObject GetObjectToModify(int nProjectHandle, Guid objectGuid);

        /// <summary>Ends a GetObjectToModify; a modified object is announced.</summary>
        void SetObject(IMetaObject metaObject, bool bModified, object data);

        IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid);

        Guid[] GetAllObjects(int nProjectHandle);

        IProjectStructure GetProjectStructure(int nProjectHandle);

        bool GetProfile(int nProjectHandle, out Profile profile, out string stError);

        bool UpgradeStorageProfileWithUserInteraction(int nProjectHandle, Guid objectGuid);

        bool IsObjectToModify(IMetaObject metaObject);

        IObjectFactoryManager ObjectFactoryManager { get; }

        event ObjectRenamedEventHandler ObjectRenamed;

        event ObjectRenamingEventHandler ObjectRenaming;

        /// <summary>Hands the object back as modified.</summary>
        void SetObject(IMetaObject metaObject);

        IMetaObject GetObjectToModify(IMetaObject metaObject);

        void RenameObject(int nProjectHandle, Guid objectGuid, string stNewName);

        /// <summary>Moves the object below another parent, at the index (-1: last).</summary>
        void MoveObject(int nProjectHandle, Guid objectGuid, Guid newParentObjectGuid, int nIndex);

        event ObjectMovedEventHandler ObjectMoved;

        IUndoManager GetUndoManager(int nProjectHandle);

        /// <summary>Raised before an object (and all below it) is removed; a handler may cancel the removal.</summary>
        event ObjectCancelEventHandler ObjectRemoving;

        /// <summary>The object's name with the names of the objects above it, joined by dots.</summary>
        string GetDottedFullName(int nProjectHandle, Guid objectGuid);

        /// <summary>The name, or the name with the lowest number appended that no other object of the
        /// namespace below the parent has; the object that has the name is given out (Guid.Empty for none).</summary>
        string GetUniqueName(int nProjectHandle, Guid parentObjectGuid, Guid namespaceGuid, string stName, out Guid conflictingObjectGuid);
    }
}
