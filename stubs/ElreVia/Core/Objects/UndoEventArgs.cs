// Stand-in for the host platform: the undo step that is being undone, was undone or failed.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public class UndoEventArgs : EventArgs
    {
        public UndoEventArgs(IUndoAction action)
        {
            Action = action;
        }

        public IUndoAction Action { get; }
    }
}
