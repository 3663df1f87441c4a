using System;

namespace FenveZa.TestAutomation.Exceptions
{
    /// <summary>
    /// Exception thrown from the Client API in response to a bad parm
    /// </summary>
    public class SchemeNotSupportedException : Exception
    {
        /// <summary>
        /// The client API supports
        /// </summary>
        public int SupportedScheme { get; private set; }
        /// <summary>
        /// The parameter provided to the client API
        /// </summary>
        public int FileScheme { get; private set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="SchemeNotSupportedException"/> class.
        /// </summary>
        /// <param name="supported">The supported.</param>
        /// <param name="file">The file.</param>
        public SchemeNotSupportedException(int supported, int file)
        {
            // This holds the scheme number the client API supports, to be compared with the number
            // found in the file.
            SupportedScheme = supported;
            // This holds the scheme number read from the file that was rejected.
            FileScheme = file;
        }
    }
}
