// Stand-in for the host platform: one version of the ObjectManager interface.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public interface IObjectManager
    {
        Guid AddObject(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, int nIndex);

        bool ExistsObject(int nProjectHandle, Guid objectGuid);

        Guid[] GetAllObjects(int nProjectHandle);

        IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid);

        IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid);

        IMetaObject GetObjectToModify(int nProjectHandle, Guid objectGuid);

        /// <summary>Ends the modification of an object; with bToSerialize false the changes are not stored.</summary>
        void SetObject(IMetaObject metaObject, bool bToSerialize, object oTag);
    }
}
