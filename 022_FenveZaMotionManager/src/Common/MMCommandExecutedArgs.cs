using System;

namespace FenveZa.MotionManager.Common
{
    /// <summary>
    /// Provides data for a command executed event.
    /// </summary>
    public class MMCommandExecutedArgs : EventArgs
    {
        /// <summary>
        /// Command that was executed.
        /// </summary>
        public MotionManagerCommand Command { get; }

        /// <summary>
        /// Contains log information.
        /// </summary>
        public string LogInfo { get; }

        /// <summary>
        /// Command execution status/error.
        /// </summary>
        public Tuple<bool, Exception> ExeError { get; }

        /// <summary>
        /// Initialises a new instance of MMCommandExecutedArgs.
        /// </summary>
        /// <param name="command">The command that was executed.</param>
        /// <param name="exeErr">The exception that happened during command execution.</param>
        public MMCommandExecutedArgs(MotionManagerCommand command, Tuple<bool, Exception> exeErr = null)
        {
            Command = command;

            // A null argument becomes (false, null), so ExeError is never null for readers.
            if (exeErr != null)
            {
                ExeError = exeErr;
            }
            else
            {
                ExeError = new Tuple<bool, Exception>(false, null);
            }
        }

        /// <summary>
        /// Initialises a new instance of MMCommandExecutedArgs.
        /// </summary>
        /// <param name="command">The command that was executed.</param>
        /// <param name="logInfo">Log information.</param>
        /// <param name="exeErr">The exception that happened during command execution.</param>
        public MMCommandExecutedArgs(MotionManagerCommand command, string logInfo, Tuple<bool, Exception> exeErr = null) : this(command, exeErr)
        {
            // LogInfo stays null when the other constructor is used.
            LogInfo = logInfo;
        }
    }
}
