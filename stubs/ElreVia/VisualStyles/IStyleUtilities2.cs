// Stand-in for the host platform: the visualization style helpers.
using System;

namespace _3S.ElreVia.VisualStyles
{
    public interface IStyleUtilities2
    {
        IVisualizationStyle DeriveStyle(int nProjectHandle, Guid objectGuid, out string stStyleName);
    }
}
