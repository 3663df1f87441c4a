// Stand-in for the host platform: a command threw; a handler may keep the host from showing it.
namespace _3S.ElreVia.Core
{
    public class CommandExceptionEventArgs : System.EventArgs
    {
        public CommandExceptionEventArgs(System.Guid commandGuid, System.Exception exception)
        {
            CommandGuid = commandGuid;
            Exception = exception;
        }

        public System.Guid CommandGuid { get; }

        public System.Exception Exception { get; }

        /// <summary>The host shows no message for the exception.</summary>
        public void SuppressMessage() => MessageSuppressed = true;

        public bool MessageSuppressed { get; private set; }
    }
}
