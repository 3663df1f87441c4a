// Stand-in for the host platform: a node of the property tree as the view shows it, with the view's bounds.
using System;

namespace _3S.ElreVia.PropertyView
{
    public interface IPropertyViewNodeDescription2 : IPropertyViewNodeDescription
    {
        System.Drawing.Rectangle ViewBounds { get; }
    }
}
