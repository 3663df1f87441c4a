// Stand-in for the host platform: what a target supports for visualizations.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IAvailableTargetConstraintsProvider8
    {
        /// <summary>The target draws with real (not integer) paint commands.</summary>
        bool SupportRealPaintCommands { get; }
    }
}
