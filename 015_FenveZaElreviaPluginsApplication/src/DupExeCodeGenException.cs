using System;
using System.Runtime.Serialization;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// An exception thrown to indicate a problem generating code
    /// for the DriveUserProgram executable on the drive. This may 
    /// require additional data to be available in the exception.
    /// </summary>
    [Serializable]
    public class DupExeCodeGenException : Exception
    {
        /// <summary>
        /// Standard exception constructors; the protected serialization constructor below lets the
        /// exception cross serialization boundaries together with the Serializable attribute.
        /// </summary>
        public DupExeCodeGenException()
        {
        }

        public DupExeCodeGenException(string message) : base(message)
        {
        }

        public DupExeCodeGenException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Needed for deserialization; there are no extra fields to restore.
        /// </summary>
        protected DupExeCodeGenException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
