// Stand-in for the host platform: the update of a project's storage format that a newer kind of value needs. The
// stand-in stores its projects in the current format only, so a project that is open needs no update to hold it.
using System;
using _3S.ElreVia.Core;

namespace _3S.ElreVia.VisualElem
{
    public static class StorageFormatUpdater
    {
        /// <summary>Whether the project (of the object) is stored in a format of the version or later, updated if need be.</summary>
        public static bool UpdateStorageFormatIfNecessary(int nProjectHandle, Guid objectGuid, Guid updaterId, Version version)
        {
            return SystemInstances.Engine.Projects.GetProjectByHandle(nProjectHandle) != null;
        }
    }
}
