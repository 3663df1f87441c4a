// Stand-in for the host platform: a view that edits one object of a project.
using System;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.Core.Views
{
    public interface IEditorView : IView, IEditor
    {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        void SetObject(int nProjectHandle, Guid objectGuid);

        void Reload();

        void Save(bool bCommit);

        IEditor Editor { get; }

        IMetaObject GetObjectToRead();

        IMetaObject GetObjectToModify();
    }
}
