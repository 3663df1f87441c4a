// Stand-in for the host platform: asks ComponentModel.InjectDependencies to fill this property.
using System;

namespace _3S.ElreVia.Core.ComponentModel
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class InjectFrameFormAttribute : Attribute
    {
    }
}
