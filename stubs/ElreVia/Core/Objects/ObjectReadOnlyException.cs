// Stand-in for the host platform: an object cannot be changed (it is read only).
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class ObjectReadOnlyException : Exception
    {
        public ObjectReadOnlyException(int nProjectHandle, Guid objectGuid, string stObjectName)
            : base($"The object '{stObjectName}' is read only.")
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }
    }
}
