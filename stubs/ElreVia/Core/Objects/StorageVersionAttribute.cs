// Stand-in for the host platform: the storage version from which a class or field is stored.
using System;

namespace _3S.ElreVia.Core.Objects
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class StorageVersionAttribute : Attribute
    {
        public StorageVersionAttribute(string version)
        {
            Version = version;
        }

        public string Version { get; }
    }
}
