// Stand-in for the host platform: the event after a command ran.

namespace _3S.ElreVia.Core
{
    public class CommandExecutedEventArgs : System.EventArgs
    {
    }
}
