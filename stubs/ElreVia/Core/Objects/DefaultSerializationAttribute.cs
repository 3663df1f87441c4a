// Stand-in for the host platform: marks a field that the host stores, under the given key.
using System;

namespace _3S.ElreVia.Core.Objects
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class DefaultSerializationAttribute : Attribute
    {
        public DefaultSerializationAttribute(string stKey)
        {
            Key = stKey;
        }

        public string Key { get; }
    }
}
