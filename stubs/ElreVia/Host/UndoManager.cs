// Stand-in for the host platform: the undo history of a project. The object manager records how to
// reverse each change it makes (add, remove, modify, rename, move); the changes made between
// BeginCompoundAction and EndCompoundAction are one step under that description, every other change
// is a step of its own (a compound action opened inside another is part of it). Undo reverses the last step (changes made while undoing are not recorded).
// An editor's own actions (AddAction) are steps too; a step made of them alone can be redone, until a
// new change is recorded.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.Host
{
    [_3S.ElreVia.Core.Components.TypeGuid("{2E7B5A90-6C14-4D3F-8B21-9A0C3D5E7F41}")]
    public class UndoManager : IUndoManager6
    {
        private readonly Stack<UndoAction> _history = new Stack<UndoAction>();
        private UndoAction _compound;
        private int _nNestedCompounds;
        private readonly Stack<UndoAction> _redo = new Stack<UndoAction>();

        public event EventHandler<UndoEventArgs> BeforeActionUndo;

        public event UndoEventHandler ActionUndone;

        public event UndoEventHandler ActionRedone;

        public event EventHandler AfterEndCompoundAction;

        public event EventHandler<UndoEventArgs> ActionUndoFailed;

        public bool InCompoundAction => _compound != null;

        public bool InUndo { get; private set; }

        public bool InRedo { get; private set; }

        public string NextUndoAction => _history.Count > 0 ? _history.Peek().Description : null;

        public void BeginCompoundAction(string stDescription)
        {
            if (_compound != null)
            {
                _nNestedCompounds++;
                return;
            }
            _compound = new UndoAction(stDescription);
        }

        /// <summary>Closes the compound action; one without changes leaves no step.</summary>
        public void EndCompoundAction()
        {
            UndoAction compound = _compound ?? throw new InvalidOperationException("No compound action is open.");
            if (_nNestedCompounds > 0)
            {
                _nNestedCompounds--;
                return;
            }
            _compound = null;
            if (compound.Steps.Count > 0)
                _history.Push(compound);
            AfterEndCompoundAction?.Invoke(this, EventArgs.Empty);
        }

        public void Undo()
        {
            if (_history.Count == 0)
                throw new InvalidOperationException("There is nothing to undo.");
            UndoAction action = _history.Pop();
            var args = new UndoEventArgs(action);
            BeforeActionUndo?.Invoke(this, args);
            InUndo = true;
            try
            {
                for (int i = action.Steps.Count - 1; i >= 0; i--)
                    action.Steps[i]();
            }
            catch
            {
                InUndo = false;
                ActionUndoFailed?.Invoke(this, args);
                throw;
            }
            InUndo = false;
            _redo.Push(action);
            ActionUndone?.Invoke(this, args);
        }

        public void Clear()
        {
            _history.Clear();
            _redo.Clear();
        }

        /// <summary>Records how to reverse a change (not while undoing).</summary>
        internal void Record(string stDescription, Action undo) => Record(stDescription, undo, null);

        private void Record(string stDescription, Action undo, Action redo)
        {
            if (InUndo || InRedo)
                return;
            _redo.Clear();
            if (_compound != null)
            {
                _compound.Steps.Add(undo);
                _compound.Redos.Add(redo);
            }
            else
            {
                var action = new UndoAction(stDescription);
                action.Steps.Add(undo);
                action.Redos.Add(redo);
                _history.Push(action);
            }
        }

        public bool CanUndo => _history.Count > 0;

        public bool CanRedo => _redo.Count > 0 && _redo.Peek().Redos.TrueForAll(r => r != null);

        public void Redo()
        {
            if (!CanRedo)
                throw new InvalidOperationException("There is nothing to redo.");
            UndoAction action = _redo.Pop();
            InRedo = true;
            try
            {
                action.Redos.ForEach(r => r());
            }
            finally
            {
                InRedo = false;
            }
            _history.Push(action);
            ActionRedone?.Invoke(this, new UndoEventArgs(action));
        }

        public void AddAction(IUndoableAction action) => Record(action.GetType().Name, action.Undo, () => action.Redo());

        private sealed class UndoAction : IUndoAction
        {
            public UndoAction(string stDescription)
            {
                Description = stDescription;
            }

            public string Description { get; }

            public List<Action> Steps { get; } = new List<Action>();

            /// <summary>How to do each step again (null: it cannot be redone).</summary>
            public List<Action> Redos { get; } = new List<Action>();
        }
    }
}
