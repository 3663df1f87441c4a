using System;

namespace FenveZa.MachineControlStudio.Common.Commands
{
    using _3S.ElreVia.Core.Commands;

    /// <summary>
    /// Defines an interface to provide callback commands
    /// </summary>
    public interface ICallbackCommand : IStandardCommand
    {
        /// <summary>
        /// Provides the Callback event
        /// </summary>
        event EventHandler<CallbackCommandEventArgs> Callback;

        /// <summary>
        /// Gets the value whether the command can be canceled.
        /// </summary>
        /// <returns>true if the command can be canceled; false if the command cannot be canceled.</returns>
        bool CanCancel { get; }

        /// <summary>
        /// Gets the value whether cancelation of the command has been requested
        /// </summary>
        /// <returns>true if cancelation has been requested, false otherwise</returns>
        bool CancellationRequested { get; }

        /// <summary>
        /// Terminates the current command from within the event handler
        /// </summary>
        void TerminateCommand();

    }
}
