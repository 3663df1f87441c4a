// Stand-in for the host platform: the undo history of a project.

namespace _3S.ElreVia.Core.Objects
{
    public interface IUndoManager
    {
        /// <summary>True while actions are being gathered into one undo step.</summary>
        bool InCompoundAction { get; }
    }
}
