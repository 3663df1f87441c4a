// Stand-in for the host platform: which visualization style (its name and version).
using System;

namespace _3S.ElreVia.VisualStyles
{
    public interface IVisualizationStyleIdentification
    {
        string Name { get; }

        Version Version { get; }
    }
}
