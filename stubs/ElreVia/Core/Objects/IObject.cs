// Stand-in for the host platform: an object of a project, held by the object manager.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public interface IObject : ICloneable
    {
        /// <summary>Set by the object manager when the object is added to a project.</summary>
        IMetaObject MetaObject { get; set; }

        Guid Namespace { get; }

        bool CheckName(string stName);

        bool CanRename { get; }

        string GetPositionText(long nPosition);

        IEmbeddedObject[] EmbeddedObjects { get; }

        IUniqueIdGenerator UniqueIdGenerator { get; }

        bool AcceptsParentObject(IObject parentObject);

        bool AcceptsChildObject(Type childObjectType);
    }
}
