// Stand-in for the host platform: a visual element interface.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IVisualTargetColors
    {
        /// <summary>The colors the target can show.</summary>
        System.Drawing.Color[] TargetColors { get; }

        /// <summary>The colors as the constraint on the elements holds them.</summary>
        object Colors { get; }
    }
}
