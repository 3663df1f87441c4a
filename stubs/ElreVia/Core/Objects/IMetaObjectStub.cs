// Stand-in for the host platform: what the object manager knows of an object without loading it.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public interface IMetaObjectStub
    {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        Guid ParentObjectGuid { get; }

        Guid[] SubObjectGuids { get; }

        string Name { get; }

        Type ObjectType { get; }

        /// <summary>The types of the objects embedded in the object.</summary>
        Type[] EmbeddedObjectTypes { get; }

        /// <summary>The property of the object with the guid; null when it has none.</summary>
        IObjectProperty GetProperty(Guid propertyGuid);

        /// <summary>The position among the parent's children (-1 for an object at the top).</summary>
        int Index { get; }

        IObjectProperty[] Properties { get; }
    }
}
