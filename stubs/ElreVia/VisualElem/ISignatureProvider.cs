// Stand-in for the host platform: finds the signature of a user-defined type (a structure or function block).
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.VisualElem
{
    public interface ISignatureProvider
    {
        /// <summary>The signature of the type's id (IUserdefType.SignatureId); null where there is none.</summary>
        ISignature GetSignatureById(int nSignatureId);
    }
}
