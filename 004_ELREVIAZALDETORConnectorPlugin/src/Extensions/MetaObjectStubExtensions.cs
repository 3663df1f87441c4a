using System;
using System.Linq;
using _3S.ElreVia.Core.Objects;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Extensions
{
    internal static class MetaObjectStubExtensions
    {
        /// <summary>
        /// Recurses up the parent chain, so any hidden ancestor hides the object; each level is
        /// another object-manager lookup.
        /// </summary>
        public static bool IsHidden(this IMetaObjectStub mos)
        {
            // hidden if the object itself is hidden
            if (typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType)) 
                return true;
            // hidden if a plugin (=an addon in ELREVIA 3.5.15-) says it shall be
            if (APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mos)))
                return true;
            // hidden if our parent is hidden
            if (mos.ParentObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid).IsHidden())
                return true;
            // otherwise hopefully visible
            return false;
        }

        /// <summary>
        /// Recurses up the parent chain like IsHidden, but there are no adorner checks.
        /// </summary>
        public static bool IsTransient(this IMetaObjectStub mos)
        {
            // transient if the object itself is transient
            if (typeof(ITransientObject).IsAssignableFrom(mos.ObjectType)) 
                return true;
            // transient if our parent is transient
            if (mos.ParentObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid).IsTransient())
                return true;
            // otherwise not transient
            return false;
        }
    }
}
