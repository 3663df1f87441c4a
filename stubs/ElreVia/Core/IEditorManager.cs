// Stand-in for the host platform: the open editors of objects.
using System;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.Core
{
    public interface IEditorManager
    {
        /// <summary>Stores what the open editors hold into their objects.</summary>
        void SaveAllEditors(bool bSilent);

        IEditor[] GetEditors();

        IEditor[] GetEditors(int nProjectHandle, Guid objectGuid);
    }
}
