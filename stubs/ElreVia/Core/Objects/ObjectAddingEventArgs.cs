// Stand-in for the host platform: an object is about to be added to a project.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class ObjectAddingEventArgs : EventArgs
    {
        public ObjectAddingEventArgs(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName)
        {
            ProjectHandle = nProjectHandle;
            ParentObjectGuid = parentObjectGuid;
            ObjectGuid = objectGuid;
            Object = obj;
            Name = stName;
        }

        public int ProjectHandle { get; }

        public Guid ParentObjectGuid { get; }

        public Guid ObjectGuid { get; }

        public IObject Object { get; }

        public string Name { get; }

        /// <summary>The reason a handler cancelled the adding (null: not cancelled).</summary>
        public Exception CancelReason { get; private set; }

        public void Cancel(Exception reason) => CancelReason = reason ?? throw new ArgumentNullException(nameof(reason));
    }

    public delegate void ObjectAddingEventHandler(object sender, ObjectAddingEventArgs e);
}
