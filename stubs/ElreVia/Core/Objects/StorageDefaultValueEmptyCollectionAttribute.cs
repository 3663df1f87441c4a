// Stand-in for the host platform: a stored collection field that takes an empty collection when the stored data lacks it.
using System;

namespace _3S.ElreVia.Core.Objects
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class StorageDefaultValueEmptyCollectionAttribute : Attribute
    {
    }
}
