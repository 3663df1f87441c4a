/*
 * Declares a serializable exception type with no state of its own; every constructor passes its
 * arguments unchanged to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    [Serializable]
    public class CommandException : Exception
    {
        public CommandException()
        {
        }

        public CommandException(string message) : base(message)
        {
        }

        public CommandException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Lets the runtime rebuild the exception from serialized data, as [Serializable] requires.
        /// </summary>
        protected CommandException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
