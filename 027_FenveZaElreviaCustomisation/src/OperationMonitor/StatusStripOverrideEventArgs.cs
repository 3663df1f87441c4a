using System;

namespace FenveZa.Elrevia.Customisation.OperationMonitor
{
    /// <summary>
    /// Event data that tells handlers whether the operation was started by a callback command or by
    /// an ordinary one.
    /// </summary>
    class StatusStripOverrideEventArgs: EventArgs
    {
        /// <summary>
        /// Indicates if the command is a callback command (Not a normal command)
        /// </summary>
        internal Boolean IsCallbackCommand { get;}

        internal StatusStripOverrideEventArgs(Boolean isCallback) { IsCallbackCommand = isCallback; }
    }
}
