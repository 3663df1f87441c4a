// Stand-in for the host platform: whether the input assistant lists a signature.
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.InputAssistant
{
    public delegate bool AcceptSignatureEventHandler(IPreCompileContext pcc, ISignature signature, ISignature signTopLevel, ISignature signCurrent);
}
