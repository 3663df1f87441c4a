// Stand-in for the host platform: an input-assistant category of declaration keywords, filtered by a callback.
namespace _3S.ElreVia.InputAssistant
{
    public interface IDeclarationKeywordsInputAssistantCategory : IInputAssistantCategory2
    {
        AcceptOperatorEventHandler CallbackOperator { set; }
    }
}
