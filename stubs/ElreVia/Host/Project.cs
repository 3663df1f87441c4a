// Stand-in for the host platform: an open project.
using _3S.ElreVia.Core;

namespace _3S.ElreVia.Host
{
    public class Project : IProject
    {
        internal Project(int nHandle, string stPath)
        {
            Handle = nHandle;
            Path = stPath;
        }

        public int Handle { get; }

        public string Path { get; }
    }
}
