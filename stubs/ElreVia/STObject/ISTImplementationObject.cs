// Stand-in for the host platform: an implementation in structured text.
using _3S.ElreVia.ImplementationObject;

namespace _3S.ElreVia.STObject
{
    public interface ISTImplementationObject : IImplementationObject
    {
    }
}
