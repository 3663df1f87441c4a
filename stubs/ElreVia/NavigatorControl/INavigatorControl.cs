// Stand-in for the host platform: a navigator view (the device tree, the POUs view, …), known by
// the guid of the structured view it shows, and its selection.
using System;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.NavigatorControl
{
    public interface INavigatorControl
    {
        ISVNode[] SelectedSVNodes { get; }

        Guid StructuredViewGuid { get; }
    }
}
