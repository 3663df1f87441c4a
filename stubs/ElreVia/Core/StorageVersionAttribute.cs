// Stand-in for the host platform: the storage version since which a class or field is stored.
using System;

namespace _3S.ElreVia.Core
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class StorageVersionAttribute : Attribute
    {
        public StorageVersionAttribute(string stVersion)
        {
            Version = new Version(stVersion);
        }

        public Version Version { get; }
    }
}
