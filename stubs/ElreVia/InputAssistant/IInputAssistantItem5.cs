// Stand-in for the host platform: an input-assistant item with a comment.
namespace _3S.ElreVia.InputAssistant
{
    public interface IInputAssistantItem5 : IInputAssistantItem4
    {
        string Comment { get; }
    }
}
