/*
 * A plain Exception subclass that adds only a parameterless constructor and a message constructor,
 * and no data of its own.
 */
using System;

namespace FenveZa.MachineControlStudio.ImmediateWindow
{
    public class ImmediateWindowConversionException : Exception
    {
        public ImmediateWindowConversionException()
        {
        }

        public ImmediateWindowConversionException(string message) : base(message)
        {
        }
    }
}
