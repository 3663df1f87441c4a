using System;

namespace FenveZa.ElreVia.Plugins.Common.Annotations
{
    /// <summary>
    /// Marks the method that raises PropertyChanged for a property of the class (an annotation for
    /// code analysis only).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
        public NotifyPropertyChangedInvocatorAttribute()
        {
        }

        public NotifyPropertyChangedInvocatorAttribute(string parameterName)
        {
            ParameterName = parameterName;
        }

        public string ParameterName { get; }
    }
}
