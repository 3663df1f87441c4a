using System;

namespace FenveZa.JetBrains.Annotations
{
    /// <summary>
    /// Marks a value that is never null (a code annotation; it does nothing at run time).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.ReturnValue)]
    internal sealed class NotNullAttribute : Attribute
    {
    }
}
