// Stand-in for the host platform: one version of the ObjectManager interface: the objects of the
// open projects.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public interface IObjectManager
    {
        /// <summary>Adds the object below the parent (Guid.Empty: at the top); a negative index appends.</summary>
        Guid AddObject(int nProjectHandle, Guid guidParent, Guid guidObject, IObject obj, string stName, int nIndex);

        bool ExistsObject(int nProjectHandle, Guid guidObject);

        IMetaObject GetObjectToRead(int nProjectHandle, Guid guidObject);

        IMetaObject GetObjectToModify(int nProjectHandle, Guid guidObject);

        void SetObject(IMetaObject metaObject, bool bSuccess, object hint);

        IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid guidObject);

        Guid[] GetAllObjects(int nProjectHandle);
    }
}
