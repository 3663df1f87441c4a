// Stand-in for the host platform: a cancellable event about one object.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class MetaObjectCancelEventArgs : System.ComponentModel.CancelEventArgs
    {
        public Exception Exception { get; set; }

        public MetaObjectCancelEventArgs()
        {
        }

        public MetaObjectCancelEventArgs(IMetaObject metaObject)
        {
            MetaObject = metaObject;
        }

        /// <summary>The object a change of which is asked about.</summary>
        public IMetaObject MetaObject { get; }
    }
}
