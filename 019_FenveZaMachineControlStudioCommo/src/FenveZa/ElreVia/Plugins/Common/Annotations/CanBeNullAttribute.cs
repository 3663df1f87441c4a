using System;

namespace FenveZa.ElreVia.Plugins.Common.Annotations
{
    /// <summary>
    /// Marks a value that may be null, so that its users are expected to check it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event)]
    public sealed class CanBeNullAttribute : Attribute
    {
    }
}
