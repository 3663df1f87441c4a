// Stand-in for the host platform: the input assistant's category of standard types.
namespace _3S.ElreVia.InputAssistant
{
    public interface IStandardTypesInputAssistantCategory : IInputAssistantCategory
    {
    }
}
