// Stand-in for the host platform: marks a class that the component manager can create by GUID.
using System;

namespace _3S.ElreVia.Core.Components
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface, AllowMultiple = false, Inherited = false)]
    public sealed class TypeGuidAttribute : Attribute
    {
        public TypeGuidAttribute(string guidString)
        {
            Guid = new Guid(guidString);
        }

        public Guid Guid { get; }

        /// <summary>The attribute of the object's class, or null where it has none.</summary>
        public static TypeGuidAttribute FromObject(object o)
        {
            return o == null ? null : (TypeGuidAttribute)GetCustomAttribute(o.GetType(), typeof(TypeGuidAttribute), false);
        }

        /// <summary>The attribute of the class, or null where it has none.</summary>
        public static TypeGuidAttribute FromType(System.Type type) => (TypeGuidAttribute)GetCustomAttribute(type, typeof(TypeGuidAttribute), false);
    }
}
