// Stand-in for the host platform: the input assistant's category of POUs.
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.InputAssistant
{
    public interface IPOUsInputAssistantCategory : IInputAssistantCategory
    {
        string Name { get; set; }

        Operator[] POUTypes { get; set; }

        void SetFlag(CategoryFlags flag, bool bValue);

        /// <summary>Asked for each signature whether the category lists it.</summary>
        SignatureCallback CallbackSignature { get; set; }
    }

    public delegate bool SignatureCallback(IPreCompileContext context, ISignature signature, ISignature parentSignature, ISignature currentSignature);
}
