// Stand-in for the host platform: the open editors: those of the frame's open views. Editors of the
// stand-in write their changes into their objects as they are made, so there is nothing left to
// store.
using System;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;

namespace _3S.ElreVia.Host
{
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
