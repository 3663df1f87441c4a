// Stand-in for the host platform: an online event that a handler may cancel.

namespace _3S.ElreVia.Core.Online
{
    public class OnlineCancelEventArgs : System.EventArgs
    {
    }
}
