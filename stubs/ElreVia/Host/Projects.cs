// Stand-in for the host platform: the open projects of the engine.
using _3S.ElreVia.Core;

namespace _3S.ElreVia.Host
{
    public class Projects : IProjects
    {
        public IProject PrimaryProject { get; set; }
    }
}
