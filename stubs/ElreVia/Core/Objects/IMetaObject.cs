// Stand-in for the host platform: an object of a project together with its place in the tree.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public interface IMetaObject
    {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        Guid ParentObjectGuid { get; }

        string Name { get; }

        Guid[] SubObjectGuids { get; }

        IObject Object { get; }
    }
}
