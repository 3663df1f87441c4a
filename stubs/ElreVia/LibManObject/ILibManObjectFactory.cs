// Stand-in for the host platform: makes a new library manager object.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.LibManObject
{
    public interface ILibManObjectFactory
    {
        IObject Create();
    }
}
