// Stand-in for the host platform: whether the input assistant lists a variable (of the signature, in the top-level and current signatures).
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.InputAssistant
{
    public delegate bool AcceptVariableEventHandler(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent);
}
