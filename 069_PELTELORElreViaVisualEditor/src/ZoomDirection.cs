// Written from its callers (VisualEditor.MouseEvents.cs): the direction a mouse-wheel zoom goes.
using System;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>The way the mouse wheel zooms the editor.</summary>
    public enum ZoomDirection
    {
        None,
        In,
        Out
    }
}
