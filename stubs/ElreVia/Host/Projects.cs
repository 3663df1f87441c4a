// Stand-in for the host platform: the projects open in the engine, held in memory.
using System.Collections.Generic;
using _3S.ElreVia.Core;

namespace _3S.ElreVia.Host
{
    public class Projects : IProjects
    {
        private readonly List<Project> _projects = new List<Project>();

        public IProject PrimaryProject { get; private set; }
    }
}
