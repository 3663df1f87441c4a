// Stand-in for the host platform: a node of the device tree (a structured view of the project).
using System;

namespace _3S.ElreVia.Core.Objects
{
    public interface ISVNode
    {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        Type ObjectType { get; }

        string Name { get; }

        /// <summary>A folder node carries no object of its own.</summary>
        bool IsFolder { get; }

        /// <summary>Null for a node at the top of the tree.</summary>
        ISVNode Parent { get; }

        IMetaObjectStub GetMetaObjectStub();

        IMetaObject GetObjectToRead();

        /// <summary>Adds the object below this node's object.</summary>
        void AddObject(Guid objectGuid, IObject obj, string stName, int nIndex);
    }
}
