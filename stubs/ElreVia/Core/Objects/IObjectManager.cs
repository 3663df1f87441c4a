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

        /// <summary>Adds obj below the parent (Guid.Empty: at the top of the project); the name must be free among the siblings of the same namespace.</summary>
        Guid AddObject(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex);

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

        /// <summary>As the other GetObjectToModify, for the object of the meta object.</summary>
        IMetaObject GetObjectToModify(IMetaObject metaObject);

        IUndoManager GetUndoManager(int nProjectHandle);
    }
}
