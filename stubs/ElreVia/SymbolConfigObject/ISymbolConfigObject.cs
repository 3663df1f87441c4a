// Stand-in for the host platform: the symbol configuration of an application.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.SymbolConfigObject
{
    public interface ISymbolConfigObject : IObject
    {
    }
}
