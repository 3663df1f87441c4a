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
    }
}
