// Stand-in for the host platform: an object of a project together with its place in the project.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public interface IMetaObject : IMetaObjectStub, ICloneable
    {
        IObject Object { get; }

        /// <summary>True between GetObjectToModify and SetObject.</summary>
        bool IsToModify { get; }

        /// <summary>Attaches a property to the object (open for modification).</summary>
        void AddProperty(IObjectProperty property);

        void RemoveProperty(Guid propertyGuid);

        /// <summary>The properties attached to the object.</summary>
        IObjectProperty[] Properties { get; }

        /// <summary>The node the object stands below in the device tree (a pasted object: where it is pasted).</summary>
        Guid ParentSVNodeGuid { get; }
    }
}
