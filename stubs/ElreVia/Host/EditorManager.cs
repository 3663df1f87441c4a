// Stand-in for the host platform: the open editors: those of the frame's open views. Editors of the
// stand-in write their changes into their objects as they are made, so there is nothing left to
// store. It is the engine's system instance of the editor manager.
using System;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{5D3E7A19-42C6-4B8E-9F17-0A6C2E4B8D31}")]
    [SystemInterface("_3S.ElreVia.Core.IEditorManager")]
    public class EditorManager : IEditorManager
    {
        public void SaveAllEditors(bool bSilent)
        {
        }

        public IEditor[] GetEditors() =>
            ((SystemInstances.Engine.Frame as Frame)?.OpenViews ?? Enumerable.Empty<IView>()).OfType<IEditorView>()
                .Where(v => v.Editor != null).Select(v => v.Editor).ToArray();

        public IEditor[] GetEditors(int nProjectHandle, Guid objectGuid) =>
            ((SystemInstances.Engine.Frame as Frame)?.OpenViews ?? Enumerable.Empty<IView>()).OfType<IEditorView>()
                .Where(v => v.ProjectHandle == nProjectHandle && v.ObjectGuid == objectGuid && v.Editor != null).Select(v => v.Editor).ToArray();
    }
}
