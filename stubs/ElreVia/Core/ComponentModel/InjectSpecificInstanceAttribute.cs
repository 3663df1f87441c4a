// Stand-in for the host platform: asks ComponentModel.InjectDependencies for a provider of the
// component with one type guid.
using System;

namespace _3S.ElreVia.Core.ComponentModel
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class InjectSpecificInstanceAttribute : Attribute
    {
        public InjectSpecificInstanceAttribute(string typeGuid)
        {
            TypeGuid = new Guid(typeGuid);
        }

        public Guid TypeGuid { get; }

        public bool Shared { get; set; }

        public bool Optional { get; set; }
    }
}
