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

        /// <summary>Called after the object manager has renamed the object.</summary>
        void HandleRenamed();

        /// <summary>The text at a position (for find and replace); the position and length may be moved.</summary>
        string GetContentString(ref long nPosition, ref int nLength, bool bWord);

        /// <summary>0 where the parent and the children fit, -1 for a parent that does not, else the 1-based index of the first child that does not.</summary>
        int CheckRelationships(IObject parentObject, IObject[] childObjects);
    }
}
