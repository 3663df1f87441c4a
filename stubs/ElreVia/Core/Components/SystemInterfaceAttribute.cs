// Stand-in for the host platform: marks a class of which the component manager creates one
// instance at start-up (CreateSystemInstances), reachable through GetSystemInstance<T>.
using System;

namespace _3S.ElreVia.Core.Components
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true, Inherited = false)]
    public sealed class SystemInterfaceAttribute : Attribute
    {
        public SystemInterfaceAttribute(string interfaceName)
        {
            InterfaceName = interfaceName;
        }

        public string InterfaceName { get; }
    }
}
