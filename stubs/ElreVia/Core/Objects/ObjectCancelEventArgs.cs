// Stand-in for the host platform: the object manager is about to change an object; a handler may cancel it with a reason.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class ObjectCancelEventArgs : ObjectEventArgs
    {
        public ObjectCancelEventArgs(int nProjectHandle, Guid objectGuid)
            : base(nProjectHandle, objectGuid)
        {
        }

        /// <summary>The reason a handler cancelled the change (null: not cancelled).</summary>
        public Exception CancelReason { get; private set; }

        public void Cancel(Exception reason) => CancelReason = reason ?? throw new ArgumentNullException(nameof(reason));
    }

    public delegate void ObjectCancelEventHandler(object sender, ObjectCancelEventArgs e);
}
