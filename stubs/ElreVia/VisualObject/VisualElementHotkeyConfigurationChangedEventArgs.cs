// Stand-in for the host platform: the hotkeys of an element changed.
using System;

namespace _3S.ElreVia.VisualObject
{
    public class VisualElementHotkeyConfigurationChangedEventArgs : EventArgs
    {
        public VisualElementHotkeyConfigurationChangedEventArgs(int nElementId)
        {
            ElementId = nElementId;
        }
        
        public int ElementId { get; }
    }
}
