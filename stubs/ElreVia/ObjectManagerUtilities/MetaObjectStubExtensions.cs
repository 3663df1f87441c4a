// Stand-in for the host platform: the application an object lies in.
using System;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.ObjectManagerUtilities
{
    public static class MetaObjectStubExtensions
    {
        /// <summary>The application the object lies in (the object itself where it is one); Guid.Empty outside any.</summary>
        public static Guid GetApplicationGuid(this IMetaObjectStub mos)
        {
            for (IMetaObjectStub current = mos; current != null;)
            {
                if (typeof(IApplicationObject).IsAssignableFrom(current.ObjectType))
                    return current.ObjectGuid;
                if (current.ParentObjectGuid == Guid.Empty)
                    break;
                current = SystemInstances.ObjectMgr.GetMetaObjectStub(current.ProjectHandle, current.ParentObjectGuid);
            }
            return Guid.Empty;
        }
    }
}
