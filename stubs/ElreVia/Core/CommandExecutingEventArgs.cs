// Stand-in for the host platform: the event before a command runs.
namespace _3S.ElreVia.Core
{
    public class CommandExecutingEventArgs : System.EventArgs
    {
        public CommandExecutingEventArgs(System.Guid commandGuid)
        {
            CommandGuid = commandGuid;
        }

        public System.Guid CommandGuid { get; }

        public CommandExecutingEventArgs(System.Guid commandGuid, Commands.ICommand command, string[] batchArguments)
            : this(commandGuid)
        {
            Command = command;
            BatchArguments = batchArguments;
        }

        public Commands.ICommand Command { get; }

        public string[] BatchArguments { get; } = new string[0];

        /// <summary>A handler stops the command; the host throws the exception given.</summary>
        public void Cancel(System.Exception reason) => CancelReason = reason ?? new CancelledByUserException();

        /// <summary>Why a handler cancelled the command; null while none did.</summary>
        public System.Exception CancelReason { get; private set; }
    }
}
