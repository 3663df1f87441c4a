// Stand-in for the host platform: a declaration written as text.
using _3S.ElreVia.TextDocument;

namespace _3S.ElreVia.VarDeclObject
{
    public interface ITextVarDeclObject : IVarDeclObject
    {
        ITextDocument TextDocument { get; }
    }
}
