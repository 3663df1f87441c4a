// Stand-in for the host platform: asks ComponentModel.InjectDependencies to fill a provider property.
using System;

namespace _3S.ElreVia.Core.ComponentModel
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class InjectMultipleInstancesAttribute : Attribute
    {
        public bool Shared { get; set; }

        public bool Optional { get; set; }
    }
}
