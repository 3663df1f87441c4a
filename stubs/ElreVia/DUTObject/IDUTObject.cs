// Stand-in for the host platform: a data type (DUT) of the project.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.DUTObject
{
    public interface IDUTObject : IObject
    {
    }
}
