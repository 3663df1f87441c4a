// Stand-in for the host platform: a method of a function block.
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ImplementationObject;

namespace _3S.ElreVia.MethodObject
{
    public interface IPOUMethodObject : IObject
    {
        IImplementationObject Implementation { get; }
    }
}
