// Stand-in for the host platform: the event after a command runs.
namespace _3S.ElreVia.Core
{
    public class CommandExecutedEventArgs : System.EventArgs
    {
        public CommandExecutedEventArgs(System.Guid commandGuid)
        {
            CommandGuid = commandGuid;
        }

        public System.Guid CommandGuid { get; }

        public CommandExecutedEventArgs(System.Guid commandGuid, Commands.ICommand command, string[] batchArguments)
            : this(commandGuid)
        {
            Command = command;
            BatchArguments = batchArguments;
        }

        public Commands.ICommand Command { get; }

        public string[] BatchArguments { get; } = new string[0];
    }
}
