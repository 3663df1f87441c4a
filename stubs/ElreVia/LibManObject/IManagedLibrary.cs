// Stand-in for the host platform: an installed library.
using _3S.ElreVia.ProjectInfoObject;

namespace _3S.ElreVia.LibManObject
{
    public interface IManagedLibrary
    {
        string Name { get; }

        /// <summary>The library's project information (its named values).</summary>
        IProjectInfoObject ProjectInfo { get; }
    }
}
