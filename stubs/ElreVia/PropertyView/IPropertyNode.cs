// Stand-in for the host platform: a node of a property tree.
using System;

namespace _3S.ElreVia.PropertyView
{
    public interface IPropertyNode
    {
    }
}
