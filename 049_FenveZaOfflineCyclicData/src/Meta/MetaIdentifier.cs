/*
 * Pairs a project handle with an object GUID, either given directly or copied from an IMetaObject;
 * a null IMetaObject throws ArgumentNullException, and both values are fixed after construction.
 */
using _3S.ElreVia.Core.Objects;

namespace FenveZa.OfflineCyclicData.Meta
{
    public class MetaIdentifier
    {
        public MetaIdentifier(int handle, System.Guid objectGuid)
        {
            Handle = handle;
            ObjectGuid = objectGuid;
        }

        public MetaIdentifier(IMetaObject meta)
        {
            if (meta == null)
                throw new System.ArgumentNullException("meta");

            Handle = meta.ProjectHandle;
            ObjectGuid = meta.ObjectGuid;
        }

        public System.Guid ObjectGuid { get; private set; }

        public int Handle { get; private set; }
    }
}
