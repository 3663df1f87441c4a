// Stand-in for the host platform: the open editors. Editors of the stand-in write their changes
// into their objects as they are made, so there is nothing left to store.
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;

namespace _3S.ElreVia.Host
{
    public class EditorManager : IEditorManager
    {
        public void SaveAllEditors(bool bSilent)
        {
        }

        public IEditor[] GetEditors() => new IEditor[0];
    }
}
