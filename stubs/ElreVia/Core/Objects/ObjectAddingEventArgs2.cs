// Stand-in for the host platform: an object is about to be added, newly or by pasting.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class ObjectAddingEventArgs2 : ObjectAddingEventArgs
    {
        public ObjectAddingEventArgs2(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, IMetaObject pastedObject)
            : base(nProjectHandle, parentObjectGuid, objectGuid, obj, stName)
        {
            PastedObject = pastedObject;
        }

        /// <summary>The object this one is a pasted copy of (null: the object is new).</summary>
        public IMetaObject PastedObject { get; }
    }
}
