// Stand-in for the host platform: the hotkeys of an element changed, with access rights.
using System;

namespace _3S.ElreVia.VisualObject
{
    public class VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights : VisualElementHotkeyConfigurationChangedEventArgs
    {
        public VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights(int nElementId) : base(nElementId)
        {
        }
    }
}
