// Stand-in for the host platform: the undo history of a project; a compound action makes the
// changes between its begin and end one undo step.
namespace _3S.ElreVia.Core.Objects
{
    public interface IUndoManager
    {
        void BeginCompoundAction(string stDescription);

        void EndCompoundAction();
    }
}
