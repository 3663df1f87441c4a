// Stand-in for the host platform: a category of the input assistant.
namespace _3S.ElreVia.InputAssistant
{
    public interface IInputAssistantCategory
    {
    }
}
