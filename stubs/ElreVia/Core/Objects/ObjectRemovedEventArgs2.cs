// Stand-in for the host platform: an object was removed, together with the root of the removal.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class ObjectRemovedEventArgs2 : ObjectRemovedEventArgs
    {
        public ObjectRemovedEventArgs2(IMetaObject metaObject, int nRootProjectHandle, Guid rootObjectGuid) : base(metaObject)
        {
            RootProjectHandle = nRootProjectHandle;
            RootObjectGuid = rootObjectGuid;
        }

        public int RootProjectHandle { get; }

        public Guid RootObjectGuid { get; }
    }
}
