// Stand-in for the host platform: makes the type-node tree of a signature whose structured types another provider resolves.
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.VisualElem
{
    public interface ITypeNodeTreeGenerator2 : ITypeNodeTreeGenerator
    {
        ITypeNodeTree Generate(ISignature sign, ISignatureProvider signProvider, IElementIdProvider elementIdProvider);
    }
}
