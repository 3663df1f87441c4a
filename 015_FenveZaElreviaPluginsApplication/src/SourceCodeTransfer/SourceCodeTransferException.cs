/*
 * An exception that carries a SourceCodeError code alongside its message.
 */
using System;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.SourceCodeTransfer
{
    public class SourceCodeTransferException : Exception
    {
        /// <summary>
        /// Additional error code
        /// </summary>
        public SourceCodeError ErrorCode { get; private set; }

        public SourceCodeTransferException(string text, SourceCodeError error) : base(text)
        {
            ErrorCode = error;
        }
    }
}
