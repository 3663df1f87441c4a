// Stand-in for the host platform: an object was renamed.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class ObjectRenamedEventArgs : ObjectEventArgs
    {
        public ObjectRenamedEventArgs(int nProjectHandle, Guid objectGuid) : base(nProjectHandle, objectGuid)
        {
        }

        public ObjectRenamedEventArgs(int nProjectHandle, Guid objectGuid, string stOldName) : base(nProjectHandle, objectGuid)
        {
            OldName = stOldName;
        }

        public ObjectRenamedEventArgs(int nProjectHandle, Guid objectGuid, string stOldName, string stNewName) : this(nProjectHandle, objectGuid, stOldName)
        {
            NewName = stNewName;
        }

        /// <summary>The name before the rename.</summary>
        public string OldName { get; }

        public string NewName { get; }
    }

    public delegate void ObjectRenamedEventHandler(object sender, ObjectRenamedEventArgs e);
}
