// Stand-in for the host platform: an object is about to be added, newly or by pasting.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class ObjectAddingEventArgs3 : ObjectAddingEventArgs2
    {
        public ObjectAddingEventArgs3(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName, IMetaObject pastedObject)
            : base(nProjectHandle, parentObjectGuid, objectGuid, obj, stName, pastedObject)
        {
        }
    }
}
