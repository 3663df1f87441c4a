// Stand-in for the host platform: one step of a project's undo history.
namespace _3S.ElreVia.Core.Objects
{
    public interface IUndoAction
    {
        string Description { get; }
    }
}
