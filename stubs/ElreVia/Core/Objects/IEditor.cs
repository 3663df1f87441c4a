// Stand-in for the host platform: the editing side of an editor view: selection and the standard
// commands (undo, redo, delete, …) the frame routes to it.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public interface IEditor
    {
        void Select(long nPosition, int nLength);

        void GetSelection(out long nPosition, out int nLength);

        int ComparePositions(long nPosition1, long nPosition2);

        void Mark(long nPosition, int nLength, object tag);

        void UnmarkAll(object tag);

        bool CanExecuteStandardCommand(Guid commandGuid);

        void ExecuteStandardCommand(Guid commandGuid);

        /// <summary>The object of the project that the editor edits.</summary>
        void SetObject(int nProjectHandle, Guid objectGuid);

        /// <summary>Reads the object again.</summary>
        void Reload();

        /// <summary>The object edited.</summary>
        Guid ObjectGuid { get; }

        int ProjectHandle { get; }

        IMetaObject GetObjectToRead();

        IMetaObject GetObjectToModify();

        void Save(bool bCommit);
    }
}
