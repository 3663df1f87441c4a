// Stand-in for the host platform: what a target supports for visualizations.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IAvailableTargetConstraintsProvider2
    {
        string AvailableTargetVisualElements { get; }
        string NotAvailableTargetVisualElements { get; }
        IVisualTargetColors TargetColors { get; }
        _3S.ElreVia.VisualObject.IVisualTargetFonts TargetFonts { get; }
    }
}
