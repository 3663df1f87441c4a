// Stand-in for the host platform: questions about a type.
using System;
using System.Linq;

namespace _3S.ElreVia.Utilities
{
    public static class TypeExtensions
    {
        /// <summary>Whether the type implements the interface of the full name (or is it).</summary>
        public static bool CheckImplementsInterface(this Type type, string stInterfaceFullName)
        {
            if (type == null || string.IsNullOrEmpty(stInterfaceFullName))
                return false;
            return type.FullName == stInterfaceFullName || type.GetInterfaces().Any(i => i.FullName == stInterfaceFullName);
        }
    }
}
