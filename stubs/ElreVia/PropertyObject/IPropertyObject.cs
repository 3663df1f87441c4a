// Stand-in for the host platform: a property of a function block.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.PropertyObject
{
    public interface IPropertyObject : IObject
    {
    }
}
