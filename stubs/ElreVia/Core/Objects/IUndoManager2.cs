// Stand-in for the host platform: one version of the UndoManager interface (its action events).
using System;

namespace _3S.ElreVia.Core.Objects
{
    public interface IUndoManager2 : IUndoManager
    {
        event UndoEventHandler ActionUndone;

        event UndoEventHandler ActionRedone;

        /// <summary>Raised when a compound action has ended.</summary>
        event EventHandler AfterEndCompoundAction;
    }
}
