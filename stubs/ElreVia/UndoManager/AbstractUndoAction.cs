// Stand-in for the host platform: the base of an editor's undo action (its description is the type's name).
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.UndoManager
{
    public abstract class AbstractUndoAction : IUndoableAction
    {
        public virtual string Description => GetType().Name;

        public abstract object Redo();

        public abstract void Undo();
    }
}
