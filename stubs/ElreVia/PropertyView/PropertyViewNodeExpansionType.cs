// Stand-in for the host platform: how the property view expands its nodes.
using System;

namespace _3S.ElreVia.PropertyView
{
    public enum PropertyViewNodeExpansionType
    {
        GlobalPersistent,
    }
}
