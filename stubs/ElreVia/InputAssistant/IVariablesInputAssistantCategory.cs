// Stand-in for the host platform: the input assistant's category of variables, filtered by callbacks.
namespace _3S.ElreVia.InputAssistant
{
    public interface IVariablesInputAssistantCategory : IInputAssistantCategory
    {
        AcceptVariableEventHandler CallbackVariable { set; }

        AcceptSignatureEventHandler CallbackSignature { set; }
    }
}
