// Stand-in for the host platform: makes the type-node tree of a signature.
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.VisualElem
{
    public interface ITypeNodeTreeGenerator
    {
        ITypeNodeTree Generate(ISignature sign);
    }
}
