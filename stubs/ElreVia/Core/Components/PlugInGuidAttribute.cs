// Stand-in for the host platform: the guid of a plug-in, on its assembly.
using System;
using System.Reflection;

namespace _3S.ElreVia.Core.Components
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class PlugInGuidAttribute : Attribute
    {
        public PlugInGuidAttribute(string guid)
        {
            Guid = new Guid(guid);
        }

        public Guid Guid { get; }

        public static PlugInGuidAttribute FromAssembly(Assembly assembly) => assembly.GetCustomAttribute<PlugInGuidAttribute>();
    }
}
