// Stand-in for the host platform: an object was moved to another parent or place.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class ObjectMovedEventArgs : ObjectEventArgs
    {
        public ObjectMovedEventArgs(int nProjectHandle, Guid objectGuid, Guid oldParentObjectGuid, Guid newParentObjectGuid) : base(nProjectHandle, objectGuid)
        {
            OldParentObjectGuid = oldParentObjectGuid;
            NewParentObjectGuid = newParentObjectGuid;
        }

        public Guid OldParentObjectGuid { get; }

        public Guid NewParentObjectGuid { get; }
    }

    public delegate void ObjectMovedEventHandler(object sender, ObjectMovedEventArgs e);
}
