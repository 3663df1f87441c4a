// Stand-in for the host platform: an implementation in structured text.
using _3S.ElreVia.ImplementationObject;

namespace _3S.ElreVia.STObject
{
    public interface ISTImplementationObject : IImplementationObject
    {
        _3S.ElreVia.TextDocument.ITextDocument TextDocument { get; }
    }
}
