// Stand-in for the host platform: what the object manager knows of an object without reading it.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public interface IMetaObjectStub
    {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        Guid ParentObjectGuid { get; }

        string Name { get; }

        Type ObjectType { get; }
    }
}
