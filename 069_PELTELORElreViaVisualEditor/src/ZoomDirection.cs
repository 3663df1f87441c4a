// Written from its callers (VisualEditor.3.cs): the direction a mouse-wheel zoom goes.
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
