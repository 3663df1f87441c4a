using System;

namespace FenveZa.TestAutomation
{
    /// <summary>
    /// Helper class to report NOT SUPPORTED messages.
    /// </summary>
    /// <remarks>This is used by the public APIs when the testing services are unavailable.</remarks>
    internal static class ConsoleHelper
    {
        /// <summary>
        /// Log an informational message to the console
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="parms">The parms.</param>
        internal static void Log(string text, params object[] parms)
        {
            // The text is used as a composite format string even when no parms are passed, so
            // literal braces in it make string.Format throw.
            Console.WriteLine("{0} : {1} : {2}", "INFO", DateTime.Now, string.Format(text, parms));
        }
    }
}
