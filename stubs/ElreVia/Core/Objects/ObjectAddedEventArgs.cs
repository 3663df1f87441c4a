// Stand-in for the host platform: an object was added to a project, newly or by pasting.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class ObjectAddedEventArgs : ObjectEventArgs
    {
        public ObjectAddedEventArgs(int nProjectHandle, Guid objectGuid, IMetaObject pastedObject)
            : base(nProjectHandle, objectGuid)
        {
            PastedObject = pastedObject;
        }

        /// <summary>The object this one is a pasted copy of (null: the object is new).</summary>
        public IMetaObject PastedObject { get; }
    }
}
