// Stand-in for the host platform: the value a stored field takes when the stored data lacks it.
using System;

namespace _3S.ElreVia.Core.Objects
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class StorageDefaultValueAttribute : Attribute
    {
        public StorageDefaultValueAttribute(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }
}
