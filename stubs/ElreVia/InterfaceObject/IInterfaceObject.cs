// Stand-in for the host platform: an interface (object-oriented) of the project.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.InterfaceObject
{
    public interface IInterfaceObject : IObject
    {
    }
}
