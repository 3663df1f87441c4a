// Stand-in for the host platform: what the offline renderer does besides drawing (for the web visualization).
using System;

namespace _3S.ElreVia.VisualEditor
{
    [Flags]
    public enum OfflineEditorRendererOptionalActivities
    {
        None = 0,
        DisableCollectionOfControlsForWebVisualization = 1,
        SkipControlsAbsentInWebVisualization = 2
    }
}
