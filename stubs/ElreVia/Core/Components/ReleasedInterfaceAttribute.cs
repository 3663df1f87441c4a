// Stand-in for the host platform: marks a type as part of a plug-in's released API.
using System;

namespace _3S.ElreVia.Core.Components
{
    [AttributeUsage(AttributeTargets.Interface)]
    public sealed class ReleasedInterfaceAttribute : Attribute
    {
    }
}
