// Stand-in for the host platform: which object of which project (an object's address that outlives its
// open copy).
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class ObjectEntry
    {
        public static readonly ObjectEntry InvalidEntry = new ObjectEntry(-1, Guid.Empty);

        public ObjectEntry(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public ObjectEntry(IMetaObjectStub metaObject)
            : this(metaObject.ProjectHandle, metaObject.ObjectGuid)
        {
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        /// <summary>The entry addresses no object.</summary>
        public bool Invalid => ProjectHandle < 0 || ObjectGuid == Guid.Empty;
    }
}
