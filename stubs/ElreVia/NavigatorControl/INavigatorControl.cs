// Stand-in for the host platform: a navigator view (the device tree, the POUs view, …), known by
// the guid of the structured view it shows.
using System;

namespace _3S.ElreVia.NavigatorControl
{
    public interface INavigatorControl
    {
        Guid StructuredViewGuid { get; }
    }
}
