// Stand-in for the host platform: the get or set accessor of a property.
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ImplementationObject;

namespace _3S.ElreVia.PropertyObject
{
    public interface IPropertyAccessorObject : IObject
    {
        IImplementationObject Implementation { get; }

        bool IsGetAccessor { get; }
    }
}
