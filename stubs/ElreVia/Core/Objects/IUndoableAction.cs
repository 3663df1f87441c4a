// Stand-in for the host platform: an action the editor can undo (no member of it is called here).
namespace _3S.ElreVia.Core.Objects
{
    public interface IUndoableAction
    {
    }
}
