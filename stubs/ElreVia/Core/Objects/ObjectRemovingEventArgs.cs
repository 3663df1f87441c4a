// Stand-in for the host platform: an object (the root of what goes) is about to be removed.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class ObjectRemovingEventArgs : ObjectEventArgs
    {
        public ObjectRemovingEventArgs(int nProjectHandle, Guid rootObjectGuid) : base(nProjectHandle, rootObjectGuid)
        {
            RootObjectGuid = rootObjectGuid;
        }

        public Guid RootObjectGuid { get; }

        /// <summary>The reason a handler cancelled the removing (null: not cancelled).</summary>
        public Exception CancelReason { get; private set; }

        public void Cancel(Exception reason) => CancelReason = reason ?? throw new ArgumentNullException(nameof(reason));
    }

    public delegate void ObjectRemovingEventHandler(object sender, ObjectRemovingEventArgs e);
}
