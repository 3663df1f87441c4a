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
    }
}
