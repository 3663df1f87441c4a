// Stand-in for the host platform: a POU (program, function block, function) of the project.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.POUObject
{
    public interface IPOUObject : IObject
    {
    }
}
