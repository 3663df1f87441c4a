// Stand-in for the host platform: one project open in the engine.
using _3S.ElreVia.Core;

namespace _3S.ElreVia.Host
{
    public class Project : IProject5
    {
        internal Project(int handle)
        {
            Handle = handle;
        }

        public int Handle { get; }
    }
}
