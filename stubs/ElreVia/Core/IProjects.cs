// Stand-in for the host platform: the open projects of the engine.
using System;

namespace _3S.ElreVia.Core
{
    public interface IProjects
    {
        IProject PrimaryProject { get; }

        IProject[] Projects { get; }

        event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched;

        /// <summary>Raised before another project becomes the primary project.</summary>
        event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched;

        /// <summary>Raised after PrimaryProjectSwitched, when every listener of that has run.</summary>
        event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched;

        IProject GetProjectByHandle(int nHandle);

        IProject CreateProject(string stLocation, string stName, Guid[] attributes);

        /// <summary>Opens a project file (the stand-in's archive form).</summary>
        IProject OpenProject(string stPath, params Guid[] attributes);
    }
}
