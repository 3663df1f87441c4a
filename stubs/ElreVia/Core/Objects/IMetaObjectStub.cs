// Stand-in for the host platform: what the object manager knows about an object without its content.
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

        Guid[] SubObjectGuids { get; }
    }
}
