// Stand-in for the host platform: an object was renamed.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class ObjectRenamedEventArgs : ObjectEventArgs
    {
        public ObjectRenamedEventArgs(int nProjectHandle, Guid objectGuid) : base(nProjectHandle, objectGuid)
        {
        }
    }

    public delegate void ObjectRenamedEventHandler(object sender, ObjectRenamedEventArgs e);
}
