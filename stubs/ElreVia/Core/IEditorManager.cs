// Stand-in for the host platform: the open editors of objects.
using System;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.Core
{
    public interface IEditorManager
    {
        IEditor[] GetEditors(int nProjectHandle, Guid objectGuid);
    }
}
