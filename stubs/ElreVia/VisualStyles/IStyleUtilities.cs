// Stand-in for the host platform: the style that an object of a project is drawn in.
using System;

namespace _3S.ElreVia.VisualStyles
{
    public interface IStyleUtilities
    {
        /// <summary>The style of the object (of its visualization manager), and its name; null when none is set.</summary>
        IVisualizationStyle DeriveStyle(int nProjectHandle, Guid objectGuid, out string stStyleName);
    }
}
