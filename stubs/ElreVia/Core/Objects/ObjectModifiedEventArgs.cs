// Stand-in for the host platform: an object was stored after a change.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class ObjectModifiedEventArgs : ObjectEventArgs
    {
        public ObjectModifiedEventArgs(int nProjectHandle, Guid objectGuid) : base(nProjectHandle, objectGuid)
        {
        }

        public ObjectModifiedEventArgs(int nProjectHandle, Guid objectGuid, object editor) : base(nProjectHandle, objectGuid)
        {
            Editor = editor;
        }

        /// <summary>Who stored the change (the data given to SetObject).</summary>
        public object Editor { get; }
    }

    public delegate void ObjectModifiedEventHandler(object sender, ObjectModifiedEventArgs e);
}
