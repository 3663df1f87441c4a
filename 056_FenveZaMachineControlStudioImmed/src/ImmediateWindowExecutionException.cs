/*
 * Has the same shape as the conversion exception, so callers can catch it apart from other
 * exception types.
 */
using System;

namespace FenveZa.MachineControlStudio.ImmediateWindow
{
    public class ImmediateWindowExecutionException : Exception
    {
        public ImmediateWindowExecutionException()
        {
        }

        public ImmediateWindowExecutionException(string message) : base(message)
        {
        }
    }
}
