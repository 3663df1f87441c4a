// Stand-in for the host platform: a provider of the property view's model.
using System;

namespace _3S.ElreVia.PropertyView
{
    public interface IPropertyViewModelProvider4
    {
    }
}
