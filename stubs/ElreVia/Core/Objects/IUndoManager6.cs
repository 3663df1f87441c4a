// Stand-in for the host platform: one version of the UndoManager interface (its events).
using System;

namespace _3S.ElreVia.Core.Objects
{
    public interface IUndoManager6 : IUndoManager2
    {
        event EventHandler<UndoEventArgs> BeforeActionUndo;

        event EventHandler<UndoEventArgs> ActionUndoFailed;
    }
}
