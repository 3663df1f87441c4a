// Stand-in for the host platform: names an object of a project in an object manager event.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        /// <summary>An added object's position among its siblings (-1: none given).</summary>
        public int Index { get; set; } = -1;
    }

    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);
}
