// Stand-in for the host platform: what a target supports for visualizations.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IAvailableTargetConstraintsProvider5
    {
        bool SupportButtonImagePosition { get; }
    }
}
