// Stand-in for the host platform: the input assistant's category of structured types.
namespace _3S.ElreVia.InputAssistant
{
    public interface IStructuredTypesInputAssistantCategory : IInputAssistantCategory
    {
    }
}
