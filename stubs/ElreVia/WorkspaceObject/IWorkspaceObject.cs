// Stand-in for the host platform: the object of a project that keeps the project's options.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.WorkspaceObject
{
    public interface IWorkspaceObject : IObject
    {
        byte[] OptionData { get; set; }
    }
}
