// Stand-in for the host platform: an action the editor can undo: Redo does it (again; what it gives back is
// the action's result), Undo reverses it.
namespace _3S.ElreVia.Core.Objects
{
    public interface IUndoableAction
    {
        object Redo();

        void Undo();
    }
}
