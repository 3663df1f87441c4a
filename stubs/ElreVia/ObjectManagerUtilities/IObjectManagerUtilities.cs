// Stand-in for the host platform: searches of the object tree.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.ObjectManagerUtilities
{
    public interface IObjectManagerUtilities
    {
        /// <summary>The objects of the type in the project.</summary>
        List<IObject> GetAllObjects(int nProjectHandle, Type type);

        /// <summary>The objects of the type below the parent, at any depth (Guid.Empty: the whole project).</summary>
        List<IObject> GetAllObjects(int nProjectHandle, Type type, Guid parentObjectGuid);

        List<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type type, Guid parentObjectGuid);

        /// <summary>The nearest object above the object that is of the type, or null.</summary>
        IMetaObjectStub FindOwningObject(int nProjectHandle, Guid objectGuid, Type type);

        /// <summary>The first object of the type and name in the project, or null.</summary>
        IMetaObject FindObject(int nProjectHandle, Type type, string stName);

        /// <summary>The first object of the type and name in the project, searched also below objects of the types excepted.</summary>
        IMetaObject FindObject(int nProjectHandle, Type type, string stName, List<Type> exceptTypes);

        /// <summary>The number of direct children of the type.</summary>
        int GetChildObjectCount(IObject parent, Type type);

        /// <summary>True when both are owned by the same object of the type.</summary>
        bool HaveSameParent(IMetaObjectStub first, IMetaObjectStub second, Type type);

        /// <summary>The application's name with the names of the objects above it (the device first), '.' between them.</summary>
        string GetFullApplicationName(IMetaObjectStub application);
    }
}
