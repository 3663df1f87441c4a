// Stand-in for the host platform: a property view item with named tags beside its Tag.
using System.Collections.Generic;

namespace _3S.ElreVia.PropertyView
{
    public interface IPropertyViewItem3 : IPropertyViewItem
    {
        IDictionary<string, object> Tags { get; }
    }
}
