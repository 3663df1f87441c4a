using System;
using System.Diagnostics;
using System.IO;

namespace FenveZa.MotionManager.Common.Diagnostics
{
    public static class MotionManagerDebug
    {
        /// <summary>
        /// One file per process run, since the name is fixed when the class is first used.
        /// </summary>
        public static string LogFile => _debugLogPath + _logFile;

        static string _debugLogPath = Path.GetTempPath() + "FenveZa\\Motion Manager\\Logs\\";

        /// <summary>
        /// Timestamp format ddMMyyyyHHmmss, e.g. 05 March 2021 14:07:09 gives
        /// MMLog_05032021140709.log.
        /// </summary>
        static string _logFile = "MMLog_" + DateTime.Now.ToString("ddMMyyyyHHmmss") + ".log";

        public static void Log(string logEntry, bool incTimeStamp = false, bool showWarning = false)
        {
            // A warning is also written to the trace output.
            if (showWarning)
            {
                Trace.TraceWarning(logEntry);
            }
            try
            {
                // Include the timestamp?
                if (incTimeStamp)
                {
                    // Uses the current culture's date format, so the prefix varies between
                    // machines.
                    logEntry = DateTime.Now.ToString() + " : " + logEntry;
                }
                // Check if the debug log directory exists
                if (!Directory.Exists(_debugLogPath))
                {
                    // Create the directory
                    Directory.CreateDirectory(_debugLogPath);
                }
                // Write the log to the file
                File.AppendAllText(LogFile, logEntry + "\n");
            }
            catch (Exception)
            {
            }
        }
    }
}
