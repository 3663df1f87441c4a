// Stand-in for the host platform: an installed library.
using System;
using _3S.ElreVia.ProjectInfoObject;

namespace _3S.ElreVia.LibManObject
{
    public interface IManagedLibrary
    {
        string Title { get; }

        string Company { get; }

        Version Version { get; }

        /// <summary>"Title, Version (Company)".</summary>
        string DisplayName { get; }

        /// <summary>The library's project information (its named values).</summary>
        IProjectInfoObject ProjectInfo { get; }

        /// <summary>The libraries it references: display names, or placeholders "#Name".</summary>
        string[] Dependencies { get; }
    }
}
