// Stand-in for the host platform: an object is about to be renamed (a handler that throws stops it).
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class ObjectRenamingEventArgs : ObjectEventArgs
    {
        public ObjectRenamingEventArgs(int nProjectHandle, Guid objectGuid, string stNewName) : base(nProjectHandle, objectGuid)
        {
            NewName = stNewName;
        }

        public string NewName { get; }
    }

    public delegate void ObjectRenamingEventHandler(object sender, ObjectRenamingEventArgs e);
}
