// Stand-in for the host platform: the undo history of a project; changes made between
// BeginCompoundAction and EndCompoundAction are one step.
namespace _3S.ElreVia.Core.Objects
{
    public interface IUndoManager
    {
        /// <summary>True while actions are being gathered into one undo step.</summary>
        bool InCompoundAction { get; }

        bool InUndo { get; }

        bool InRedo { get; }

        void BeginCompoundAction(string stDescription);

        void EndCompoundAction();

        /// <summary>Undoes the last step.</summary>
        void Undo();

        /// <summary>The description of the step the next Undo undoes; null for none.</summary>
        string NextUndoAction { get; }

        /// <summary>Forgets every step: nothing can be undone.</summary>
        void Clear();

        bool CanUndo { get; }

        bool CanRedo { get; }

        /// <summary>Does the last undone step again.</summary>
        void Redo();

        /// <summary>Records an editor's action (already done) as a step, or as a part of the open compound action.</summary>
        void AddAction(IUndoableAction action);
    }
}
