/*
 * Exceptions raised for custom-menu faults: a DDF with no custom menu node, failed string or size
 * conversions, a wrong data type, and a size allowance that is full or used up.
 */
using System;

namespace FenveZa.Elrevia.Plugins.CustomMenus.Exceptions
{
    public class CustomMenuNodeNotInDdfException : Exception
    {
        public CustomMenuNodeNotInDdfException()
            :base("No custom menu node in DDF - defaults will be used")
        {
        }
    }

    /// <summary>
    /// These parameterless types carry only the default Exception message, so the exception type
    /// alone identifies the fault.
    /// </summary>
    public class NoStringToDataTypeConversionException : Exception
    {
        public NoStringToDataTypeConversionException() { }
    }
    public class NoStringToStorageTypeConversionException : Exception
    {
        public NoStringToStorageTypeConversionException() { }
    }
    public class NoTypeToSizeConversionException : Exception
    {
        public NoTypeToSizeConversionException() { }
    }
    public class IncorrectDataTypeAddedException : Exception
    {
        public IncorrectDataTypeAddedException() { }
    }
    public class MaximumDataTypeAllowedException : Exception
    {
        /// <summary>
        /// Takes the DataTypeSize whose allowance ran out and puts it in the message.
        /// </summary>
        public MaximumDataTypeAllowedException(DataTypeSize size) : base(string.Format("Too many types of data have been assigned to the menu of size {0}",size)) { }
    }
    public class NoDataTypeRemainingException : Exception
    {
        public NoDataTypeRemainingException() { }
    }
}
