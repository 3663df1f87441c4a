// Stand-in for the host platform: the style utilities. The stand-in installs no visualization styles, so an object
// has none (its visualization is drawn in the element's own colours and fonts).
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualStyles;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{5E0C7A41-2B9D-4F63-8A17-C4D2E9B0F356}")]
    public class StyleUtilities : IStyleUtilities, IStyleUtilities2
    {
        public IVisualizationStyle DeriveStyle(int nProjectHandle, Guid objectGuid, out string stStyleName)
        {
            stStyleName = null;
            return null;
        }
    }
}
