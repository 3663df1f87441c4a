using System;

namespace FenveZa.MachineControlStudio.AutoCode
{
    /// <summary>
    /// The text an enum member stands for in generated code.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class StringValueAttribute : Attribute
    {
        public StringValueAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
