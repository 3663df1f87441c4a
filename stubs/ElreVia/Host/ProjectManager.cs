// Stand-in for the host platform: the open projects, held in memory.
using System.Collections.Generic;
using _3S.ElreVia.Core;

namespace _3S.ElreVia.Host
{
    public class ProjectManager : IProjectManager
    {
        private readonly List<IProject> _projects = new List<IProject>();

        public IProject PrimaryProject { get; private set; }

        public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;

        public IProject CreateProject(string stName, bool bPrimary)
        {
            var project = new Project(_projects.Count + 1, stName);
            _projects.Add(project);
            if (bPrimary)
            {
                IProject old = PrimaryProject;
                PrimaryProject = project;
                PrimaryProjectSwitched?.Invoke(old, project);
            }
            return project;
        }

        private sealed class Project : IProject
        {
            public Project(int nHandle, string stName)
            {
                Handle = nHandle;
                Name = stName;
            }

            public int Handle { get; }

            public string Name { get; }
        }
    }
}
