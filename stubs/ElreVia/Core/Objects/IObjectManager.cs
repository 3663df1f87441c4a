// Stand-in for the host platform: one version of the ObjectManager interface.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public interface IObjectManager
    {
        Guid AddObject(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex);

        Guid[] GetAllObjects(int nProjectHandle);

        IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid);

        /// <summary>The names from the project's top object down to this one, joined by '.'.</summary>
        string GetFullName(int nProjectHandle, Guid objectGuid);

        IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid);

        IMetaObject GetObjectToModify(int nProjectHandle, Guid objectGuid);

        bool IsObjectToModify(IMetaObject metaObject);

        /// <summary>Hands a modified object back; with bCommit it is stored as the project's object.</summary>
        void SetObject(IMetaObject metaObject, bool bCommit, object editor);
    }
}
