// Stand-in for the host platform: an object was removed from a project.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class ObjectRemovedEventArgs : EventArgs
    {
        public ObjectRemovedEventArgs(IMetaObject metaObject)
        {
            MetaObject = metaObject;
        }

        public IMetaObject MetaObject { get; }
    }

    public delegate void ObjectRemovedEventHandler(object sender, ObjectRemovedEventArgs e);
}
