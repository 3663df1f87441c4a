// Stand-in for the host platform: the editor view that holds a visual editor.
using System;

namespace _3S.ElreVia.VisualEditor
{
    /// <summary>The editor view that holds a visual editor (what the frame's views are, for a visualization).</summary>
    public interface ICompoundVisualEditor
    {
        IVisualEditor VisualEditor { get; }
    }
}
