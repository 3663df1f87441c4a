// Stand-in for the host platform: marks a stored field that older versions may ignore.
using System;

namespace _3S.ElreVia.Core.Objects
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class StorageIgnorableAttribute : Attribute
    {
    }
}
