// Stand-in for the host platform: the projects open in the engine, held in memory. Handles count
// up from 1; a project created with ProjectAttributes.Primary becomes the primary project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;

namespace _3S.ElreVia.Host
{
    public class OpenProjects : IProjects
    {
        private readonly List<Project> _projects = new List<Project>();

        /// <summary>Set by the test of a case without primary project; it announces nothing.</summary>
        public IProject PrimaryProject { get; set; }

        public IProject[] Projects => _projects.ToArray();

        public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;

        public IProject GetProjectByHandle(int nHandle) => _projects.FirstOrDefault(p => p.Handle == nHandle);

        public IProject CreateProject(string stLocation, string stName, Guid[] attributes)
        {
            if (string.IsNullOrEmpty(stName))
                throw new ArgumentException("A project needs a name.", nameof(stName));
            var project = new Project(_projects.Count == 0 ? 1 : _projects.Max(p => p.Handle) + 1, stName, Path.Combine(stLocation ?? string.Empty, stName + ".project"));
            _projects.Add(project);
            if (attributes != null && attributes.Contains(ProjectAttributes.Primary))
            {
                IProject old = PrimaryProject;
                PrimaryProject = project;
                PrimaryProjectSwitched?.Invoke(old, project);
            }
            return project;
        }
    }
}
