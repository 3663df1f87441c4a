// Stand-in for the host platform: a view that supports the second property view.
using System;

namespace _3S.ElreVia.PropertyView2
{
    public interface IPropertyView2Support
    {
    }
}
