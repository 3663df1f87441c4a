// Stand-in for the host platform: the key under which a field or property of a generic object is stored.
using System;

namespace _3S.ElreVia.Core.Objects
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class DefaultSerializationAttribute : Attribute
    {
        public DefaultSerializationAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
