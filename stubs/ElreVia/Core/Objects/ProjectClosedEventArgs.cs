// Stand-in for the host platform: the event after a project was closed.
namespace _3S.ElreVia.Core.Objects
{
    public class ProjectClosedEventArgs : System.EventArgs
    {
        public ProjectClosedEventArgs(int nProjectHandle)
        {
            ProjectHandle = nProjectHandle;
        }

        public int ProjectHandle { get; }
    }
}
