using System;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// This exception can be thrown when there is a failure in mapping the code
    /// </summary>
    public class CodeMappingException : Exception
    {
        /// <summary>
        /// Used to define how far into the file a value has been resolved when the exception is thrown
        /// </summary>
        public int Offset { get; }

        /// <summary>
        /// Used to log the position of the position cursor in the file when the exception is thrown
        /// </summary>
        public long Position { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="offset"></param>
        /// <param name="position"></param>
        public CodeMappingException(string message, int offset, long position) : this(message, offset)
        {
            // Position is set only by this overload; the shorter constructors leave it at 0, so 0
            // can mean either the start of the file or that no position was given.
            Position = position;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="offset"></param>
        public CodeMappingException(string message, int offset) : this(message)
        {
            // Offset stays 0 when only a message is passed, so a 0 here does not prove the failure
            // was at the start of the file.
            Offset = offset;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        public CodeMappingException(string message) : base(message)
        {

        }
    }
}
