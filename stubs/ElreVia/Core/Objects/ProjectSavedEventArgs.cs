// Stand-in for the host platform: the event after a project was saved.
namespace _3S.ElreVia.Core.Objects
{
    public class ProjectSavedEventArgs : System.EventArgs
    {
        public ProjectSavedEventArgs(int nProjectHandle)
        {
            ProjectHandle = nProjectHandle;
        }

        public int ProjectHandle { get; }
    }
}
