// Stand-in for the host platform: the relationship check of an object, for the objects that state
// only which parents and children they accept.
using System.Linq;

namespace _3S.ElreVia.Core.Objects
{
    public static class ObjectRelationships
    {
        /// <summary>0 when the object may sit below the parent (none: at the top) with these children, else 1.</summary>
        public static int CheckRelationships(this IObject obj, IObject parentObject, params IObject[] childObjects)
        {
            bool parentOk = parentObject == null || obj.AcceptsParentObject(parentObject);
            bool childrenOk = childObjects == null || childObjects.All(c => obj.AcceptsChildObject(c.GetType()));
            return parentOk && childrenOk ? 0 : 1;
        }
    }
}
