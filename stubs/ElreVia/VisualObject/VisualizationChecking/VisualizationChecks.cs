// Stand-in for the host platform: what a run of the visualization checker looks for.
using System;

namespace _3S.ElreVia.VisualObject.VisualizationChecking
{
    [Flags]
    public enum VisualizationChecks
    {
        None = 0,
        Elements = 1,
        TypeNodes = 2,
        Expressions = 4,
        All = Elements | TypeNodes | Expressions
    }
}
